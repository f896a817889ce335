// Stand-in for the Unity engine: AssetBundle. The bundle's bytes are not read: an asset loaded from it is
// what Resources.Load gives for that name.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle { name = "AssetBundle" }; }

        public Object Load(string name) { return Resources.Load(name); }

        public Object Load(string name, Type type) { return Resources.Load(name, type); }

        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }
}
