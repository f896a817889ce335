/*
 * Plays popup effects as Spine animations on one shared popup object fed by a queue. ShowPopup
 * queues an effect name and optional text. The first call creates the popup from its prefab and
 * plays that entry, while later calls only queue. Each time an animation ends the next waiting
 * entry plays, and once the queue is empty the popup destroys itself so the next call creates it
 * afresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class EffectPopup : MonoBehaviour {
    public UITexture backGround;
    public SkeletonAnimation effectObj;
    public UILabel textLabel;

    public float m_showAnimTime = 0.3f;
    private bool m_showAnim = false;
    private float m_showAnimTimer = 0.0f;
    public float m_hideAnimTime = 0.3f;
    private bool m_hideAnim = false;
    private float m_hideAnimTimer = 0.0f;

    public struct Info {
        public string effectName;
        public string text;
    }

    /// <summary>
    /// Waiting entries; at most three are kept, and the oldest is dropped when a fourth arrives.
    /// </summary>
    private Queue<Info> infoQueue = new Queue<Info>();
    private static EffectPopup m_instance;

    /// <summary>
    /// The parent is chosen in order: the current UI camera first, then the lobby UI manager, then
    /// the in-game UI manager. With none of them available, the request is dropped.
    /// </summary>
    private static void CheckInstance(string effectName, string text = "") {
        Info _info = new Info();
        _info.effectName = effectName;
        _info.text = text;

        if (UICamera.currentCamera != null) {
            if (m_instance == null) {
                m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/EffectPopup/EffectPopup")) as GameObject).GetComponent<EffectPopup>();
                m_instance.transform.parent = UICamera.currentCamera.transform;
                m_instance.transform.localPosition = Vector3.zero;
                m_instance.transform.localScale = Vector3.one;
                // The entry is enqueued before init because init dequeues the entry it plays.
                m_instance.infoQueue.Enqueue(_info);
                m_instance.init();
            } else {
                m_instance.infoQueue.Enqueue(_info);
                // Example: three entries waiting plus this one makes 4, so the oldest waiting
                // entry is discarded; the entry on screen was already dequeued and keeps playing.
                if (m_instance.infoQueue.Count > 3) {
                    m_instance.infoQueue.Dequeue();
                }
            }
        } else if (LobbyUIManager.Instance) {
            if (m_instance == null) {
                m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/EffectPopup/EffectPopup")) as GameObject).GetComponent<EffectPopup>();
                m_instance.transform.parent = LobbyUIManager.Instance.transform;
                m_instance.transform.localPosition = Vector3.zero;
                m_instance.transform.localScale = Vector3.one;
                m_instance.infoQueue.Enqueue(_info);
                m_instance.init();
            } else {
                m_instance.infoQueue.Enqueue(_info);
                if (m_instance.infoQueue.Count > 3) {
                    m_instance.infoQueue.Dequeue();
                }
            }
        } else if (IngameUIManager.Instance) {
            if (m_instance == null) {
                m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/EffectPopup/EffectPopup")) as GameObject).GetComponent<EffectPopup>();
                m_instance.transform.parent = IngameUIManager.Instance.transform;
                m_instance.transform.localPosition = Vector3.zero;
                m_instance.transform.localScale = Vector3.one;
                m_instance.infoQueue.Enqueue(_info);
                m_instance.init();
            } else {
                m_instance.infoQueue.Enqueue(_info);
                if (m_instance.infoQueue.Count > 3) {
                    m_instance.infoQueue.Dequeue();
                }
            }
        }
    }

    public static EffectPopup Instance { get { return m_instance; } }

    public static void ShowPopup(string effectName, string text = "") {
        CheckInstance(effectName, text);
    }

    /// <summary>
    /// Plays the oldest queued entry. It loads the skeleton by effect name and picks the skin named
    /// after the lowercased language type, or falls back to default. It then subscribes the
    /// listeners before starting the non-looping animation on track 0.
    /// </summary>
    private void init() {
        m_showAnim = true;
        m_showAnimTime = 0.3f;
        m_showAnimTimer = 0.0f;
        m_hideAnim = false;
        m_hideAnimTimer = 0.0f;
        m_hideAnimTime = 0.3f;

        Info _info = infoQueue.Dequeue();

        backGround.alpha = 0.7f;
        // Empty text hides the label.
        textLabel.gameObject.SetActive(_info.text != string.Empty);
        textLabel.text = _info.text;
        effectObj.skeletonDataAsset = ResourcesManager.LoadAsset<SkeletonDataAsset>(AssetManager.AssetBundleType.None, string.Format("UI/{0}/SkeletonData", _info.effectName));
        if (effectObj.skeletonDataAsset.GetSkeletonData(true).FindSkin(LangPack.langType.ToString().ToLower()) != null) {
            effectObj.initialSkinName = LangPack.langType.ToString().ToLower();
        } else {
            effectObj.initialSkinName = "default";
        }

        //should be called if you exchange new skeletonDataAsset
        //if you don't call that, custom slot will be out of index.
        effectObj.Reset();
        effectObj.state.ClearTracks();

        // These are attached on each init and detached in AnimationEndEvent, so chained entries
        // don't stack duplicate handlers.
        effectObj.state.Event += AnimationEventListener;
        effectObj.state.End += AnimationEndEvent;
        effectObj.state.SetAnimation(0, "animation", false);
    }

    /// <summary>
    /// Chains playback: after unsubscribing, it plays the next entry if one is waiting. Otherwise
    /// it destroys the popup and clears the static instance so the next ShowPopup builds a new one.
    /// </summary>
    public void AnimationEndEvent(Spine.AnimationState state, int trackIndex) {
        effectObj.state.Event -= AnimationEventListener;
        effectObj.state.End -= AnimationEndEvent;
        if (infoQueue.Count > 0) {
            m_instance.init();
        } else {
            Destroy(m_instance.gameObject);
            m_instance = null;
        }
    }

    /// <summary>
    /// Routes Spine events named effectsound, charactersound or ingamesound to the matching sound
    /// type, using the event's string as the sound name; other event names are ignored.
    /// </summary>
    public void AnimationEventListener(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        switch (e.Data.Name) {
            case "effectsound":
                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, e.String, false);
                break;
            case "charactersound":
                SoundManager.instance.PlayUISound(SoundManager.SoundType.character, e.String, false);
                break;
            case "ingamesound":
                SoundManager.instance.PlayUISound(SoundManager.SoundType.ingame, e.String, false);
                break;
        }
    }
}
