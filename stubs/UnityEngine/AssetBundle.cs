// Stand-in for Unity's UnityEngine.AssetBundle and Caching (engine stand-in): bundles hold no assets; the cache is always ready.
using System;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // A bundle for a file that exists; null (with an error logged) as Unity does when it doesn't.
        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("AssetBundle.CreateFromFile: file not found " + path);
                return null;
            }
            return new AssetBundle { name = Path.GetFileName(path) };
        }

        public bool Contains(string name) => false;

        public Object Load(string name, Type type) => null;

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class Caching
    {
        public static bool ready => true;

        public static bool CleanCache() => true;
    }
}
