// Stand-in for the Unity engine: physics. There is no physics simulation: colliders and bodies hold what is
// set, and a raycast hits nothing; 2D triggers are the one check made (Triggers2D, below).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Engine stand-in behaviour: the plainest 2D trigger check, once a frame from EngineHost.Frame. Two enabled
    /// circle colliders on active objects, one of them a trigger and one with a Rigidbody2D (on its object or a
    /// parent), that start to overlap (their world positions plus offsets nearer than the sum of their radii)
    /// send OnTriggerEnter2D, with the other collider, once to the scripts of each collider's object.
    /// </summary>
    internal static class Triggers2D
    {
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        static bool HasBody(Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<Rigidbody2D>() != null) return true;
            return false;
        }

        internal static void Step(IEnumerable<GameObject> objects)
        {
            List<CircleCollider2D> live = new List<CircleCollider2D>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (CircleCollider2D c in go.GetComponents<CircleCollider2D>()) if (c.enabled) live.Add(c);
            HashSet<(CircleCollider2D, CircleCollider2D)> now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    CircleCollider2D a = live[i], b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || !(HasBody(a) || HasBody(b))) continue;
                    Vector2 between = (Vector2)a.transform.position + a.offset - ((Vector2)b.transform.position + b.offset);
                    if (between.magnitude >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    EngineHost.Send(a.gameObject, "OnTriggerEnter2D", b);
                    EngineHost.Send(b.gameObject, "OnTriggerEnter2D", a);
                }
            touching = now;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset = Vector2.zero;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    /// <summary>Layers by a fixed table: Unity's built-in ones and those the game names.</summary>
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Player";
            names[9] = "Enemy";
            names[10] = "Bullet";
            names[11] = "None";
            names[12] = "FrontObject";
        }

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }

        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
    }
}
