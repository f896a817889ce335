// Stand-in for Stan's Assets (outside code): SA_Singleton<T>, the scene-wide single component base class.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T current;

    /// <summary>The component of type T in the scene; if there is none, a kept GameObject named after T holding a new one.</summary>
    public static T instance
    {
        get
        {
            if (current == null)
            {
                current = FindObjectOfType<T>();
                if (current == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    current = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return current;
        }
    }

    public static T Instance { get { return instance; } }

    protected virtual void OnApplicationQuit()
    {
    }
}
