// Stand-in for NGUI (outside code): EventDelegate, a callback stored in a list: a C# delegate, or a target
// script and a method name with its parameters (as the inspector sets them).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>A value handed to the target's method: obj's property or field of that name, read when it runs.</summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        public Parameter() { }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

        public object value
        {
            get
            {
                PropertyInfo p = obj.GetType().GetProperty(this.field);
                return p != null ? p.GetValue(obj) : obj.GetType().GetField(this.field).GetValue(obj);
            }
        }
    }

    public MonoBehaviour target;
    public string methodName;
    public Parameter[] parameters;
    public bool oneShot;

    Callback mCallback;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        if (call != null)
        {
            target = call.Target as MonoBehaviour;
            methodName = call.Method.Name;
        }
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

    /// <summary>Runs the callback, or the target's method of that name (public or not) with the parameters' values.</summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        object[] args = parameters == null ? new object[0] : Array.ConvertAll(parameters, p => p.value);
        Type[] types = Array.ConvertAll(args, a => a.GetType());
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
            if (m == null) continue;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }
        Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj is Callback call)
        {
            if (mCallback != null) return mCallback.Equals(call);
            return target != null && ReferenceEquals(target, call.Target) && methodName == call.Method.Name;
        }
        if (obj is EventDelegate del)
        {
            if (mCallback != null && del.mCallback != null) return mCallback.Equals(del.mCallback);
            return ReferenceEquals(target, del.target) && methodName == del.methodName;
        }
        return false;
    }

    public override int GetHashCode() { return methodName != null ? methodName.GetHashCode() : 0; }

    public override string ToString()
    {
        return target != null ? target.GetType().Name + "/" + methodName : mCallback != null ? methodName : "[delegate]";
    }

    /// <summary>Runs each delegate of the list. A delegate may add to or remove from the list while it runs;
    /// one-shot delegates are removed after running. An exception is logged and the rest still run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception e) { Debug.LogException(e); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            i++;
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(callback)) return d;
        EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(ev)) return;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
