// Stand-in for the Unity engine: physics. There is no physics simulation: colliders and bodies hold what is
// set, and a raycast hits nothing.
namespace UnityEngine
{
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
