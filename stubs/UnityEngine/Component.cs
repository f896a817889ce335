// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, the scripts' bases.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner?.transform; } }

        public override string name { get { return owner?.name ?? ""; } set { if (owner != null) owner.name = value; } }

        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public bool CompareTag(string t) { return owner.tag == t; }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public Component GetComponent(string type) { return owner.GetComponent(type); }

        public Component[] GetComponents(Type type) { return owner.GetComponents(type); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }

        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }

        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

        public Component GetComponentInParent(Type type) { return owner.GetComponentInParent(type); }

        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }

        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }

        public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }

        public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                EngineHost.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && owner != null && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<EngineHost.Invocation> invokes = new List<EngineHost.Invocation>();

        public bool useGUILayout = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = EngineHost.Call(this, methodName, value, out bool found);
            if (!found || !(result is IEnumerator routine))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine, methodName);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.routine == routine); }

        public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }

        public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.methodName == methodName); }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }

        /// <summary>
        /// A name with no matching method is still queued, and when it comes due Call finds nothing
        /// and nothing is logged; Unity logs that the method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { invokes.Clear(); }

        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

        public bool IsInvoking() { return invokes.Count > 0; }

        public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
