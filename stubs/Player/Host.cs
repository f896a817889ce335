// Stands in for the Unity player: builds the first scene, runs frames of 1/30 s and carries out the commands
// read from standard input (frames, tree, click, drag, type, touch, key, quit), printing what the game shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Drives the game without a screen. The constructor points Application, PlayerPrefs and
    /// EngineHost at the player's scene builders, and Start loads the first scene. Run then parses
    /// each command line, acts on the one active object that Find resolves by name or path, steps
    /// frames and prints the outcome.
    /// </summary>
    public class Host
    {
        public const float FrameTime = 1f / 30f;
        readonly TextWriter output;

        public Host(TextWriter output, string serverUrl, string prefsFolder)
        {
            this.output = output;
            if (prefsFolder != null) Application.persistentDataPath = Path.GetFullPath(prefsFolder);
            PlayerPrefs.Reload();
            Scenes.serverUrl = serverUrl;
            EngineHost.SceneBuilder = Scenes.Build;
            EngineHost.PrefabBuilt = Scenes.FillPrefab;
            Application.sceneNames = Scenes.Names;
        }

        /// <summary>Loads the first scene, as the player does at launch.</summary>
        public void Start(string scene)
        {
            Application.LoadLevel(scene);
            Frames(1);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++)
            {
                // Every frame advances exactly FrameTime, whatever time really passes, unlike a
                // Unity player, whose frame time follows the clock.
                EngineHost.Frame(FrameTime);
                Input.EndFrame();
            }
        }

        /// <summary>Carries out one command line; false once the run should end.</summary>
        public bool Run(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            output.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "frames":
                    Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "tree":
                    Tree(words.Length > 1 ? line.Trim().Substring(5).Trim() : null);
                    break;
                case "click":
                {
                    GameObject go = Find(line.Trim().Substring(6).Trim());
                    if (go != null && !UICamera.Click(go)) output.WriteLine("(" + go.name + " took no tap)");
                    Frames(1);
                    break;
                }
                case "press":
                case "release":
                {
                    GameObject go = Find(line.Trim().Substring(words[0].Length).Trim());
                    if (go != null && !UICamera.Press(go, words[0] == "press")) output.WriteLine("(" + go.name + " took no " + words[0] + ")");
                    Frames(1);
                    break;
                }
                case "where":
                {
                    GameObject go = Find(line.Trim().Substring(5).Trim());
                    if (go != null) output.WriteLine(go.name + " at " + go.transform.localPosition);
                    break;
                }
                case "drag":
                {
                    string[] d = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    GameObject from = d.Length > 2 ? Find(d[1]) : null, to = d.Length > 2 ? Find(d[2]) : null;
                    if (from != null && to != null && !UICamera.Drag(from, to)) output.WriteLine("(" + from.name + " took no drag)");
                    Frames(1);
                    break;
                }
                case "type":
                {
                    GameObject go = words.Length > 1 ? Find(words[1]) : null;
                    UIInput input = go?.GetComponent<UIInput>();
                    if (go != null && input == null) output.WriteLine("(" + go.name + " has no input)");
                    if (input != null)
                    {
                        input.value = words.Length > 2 ? words[2] : "";
                        input.Submit();
                    }
                    Frames(1);
                    break;
                }
                case "touch":
                {
                    string[] t = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Touch touch = new Touch { fingerId = 0, position = new Vector2(float.Parse(t[1]), float.Parse(t[2])), phase = Enum.Parse<TouchPhase>(t[3], true), tapCount = 1 };
                    Input.SetTouches(touch);
                    Input.mousePosition = new Vector3(touch.position.x, touch.position.y, 0f);
                    EngineHost.Frame(FrameTime);
                    Input.SetTouches();
                    Input.EndFrame();
                    break;
                }
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                    Frames(1);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("(unknown command " + words[0] + ")");
                    break;
            }
            output.Flush();
            return !Application.quitRequested;
        }

        /// <summary>A path of names from a root joined by '/', or one name that is unique among active objects.</summary>
        public GameObject Find(string path)
        {
            List<GameObject> found = new List<GameObject>();
            string[] parts = path.Split('/');
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                if (parts.Length == 1 || PathOf(go) == path || PathOf(go).EndsWith("/" + path)) found.Add(go);
            }
            if (found.Count == 1) return found[0];
            output.WriteLine(found.Count == 0 ? "(no active object " + path + ")" : "(" + path + " names " + found.Count + " objects)");
            return null;
        }

        static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
            return path;
        }

        void Tree(string path)
        {
            if (path != null)
            {
                GameObject go = Find(path);
                if (go != null) Tree(go.transform, 0);
                return;
            }
            foreach (GameObject root in EngineHost.Roots())
                if (root.activeInHierarchy) Tree(root.transform, 0);
        }

        void Tree(Transform t, int depth)
        {
            output.WriteLine(new string(' ', depth * 2) + t.gameObject.name + Shows(t.gameObject));
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Tree(child, depth + 1);
        }

        /// <summary>What a person would see on the object: a label's text, a sprite's or texture's name, a button's state, an input's value, a slider's or a unit's gauge's fill.</summary>
        static string Shows(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) sb.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [" + sprite.spriteName + "]");
            UITexture texture = go.GetComponent<UITexture>();
            if (texture != null && texture.mainTexture != null) sb.Append(" [texture " + texture.mainTexture.name + "]");
            UIButton button = go.GetComponent<UIButton>();
            if (button != null) sb.Append(button.isEnabled ? " (button)" : " (button, disabled)");
            UIInput input = go.GetComponent<UIInput>();
            if (input != null) sb.Append(" (input \"" + input.value + "\")");
            UISlider slider = go.GetComponent<UISlider>();
            if (slider != null) sb.Append(" (slider " + slider.value.ToString("0.##") + ")");
            UIMeshSlider gauge = go.GetComponent<UIMeshSlider>();
            if (gauge != null) sb.Append(" (slider " + gauge.value.ToString("0.##") + ")");
            UIToggle toggle = go.GetComponent<UIToggle>();
            if (toggle != null) sb.Append(toggle.value ? " (on)" : " (off)");
            return sb.ToString();
        }
    }
}
