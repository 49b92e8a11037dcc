// Stand-in for UnityEngine.Resources (Unity is not here): a prefab the host registered under the path, else a
// file <AppContext.BaseDirectory>/Resources/<path>.<any extension>: a TextAsset holds its text; a Texture2D,
// Sprite or AudioClip is a blank placeholder (the file may be empty). Nothing there gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab;
            lock (Engine.Gate)
            {
                if (prefabs.TryGetValue(path, out prefab))
                    return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                : null;
            if (file == null)
                return null;
            Object asset = null;
            if (systemTypeInstance == typeof(TextAsset))
                asset = new TextAsset(File.ReadAllText(file));
            else if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture))
                asset = new Texture2D(1, 1);
            else if (systemTypeInstance == typeof(Sprite))
                asset = new Sprite();
            else if (systemTypeInstance == typeof(AudioClip))
                asset = new AudioClip(name, 1f);
            if (asset != null)
                asset.name = name;
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }
}
