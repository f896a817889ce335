// Stand-in for the Unity engine: the base of every engine object, and the attributes the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        public int GetInstanceID() { return instanceId; }

        /// <summary>
        /// This gives the bare name. Unity's ToString adds the full type name in parentheses, as in
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { EngineHost.Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { EngineHost.Destroy(obj, t); }

        public static void DestroyObject(Object obj) { EngineHost.Destroy(obj, 0f); }

        public static void DestroyObject(Object obj, float t) { EngineHost.Destroy(obj, t); }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        /// <summary>
        /// allowDestroyingAssets is ignored, so both overloads go to EngineHost.DestroyNow alike.
        /// In Unity, passing false refuses to destroy an asset.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original) { return EngineHost.Clone(original); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = EngineHost.Clone(original);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineHost.FindObjects(type)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(EngineHost.FindObjects(type)).ToArray(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineHost.FindObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
        public AddComponentMenu(string menuName, int order) { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum Space { World, Self }
}
