// Stand-in for UnityEngine.Application (Unity is not here): scene loading (handed to the Engine), the data
// folders (the host may set them; by default folders under the temp dir), isEditor, OpenURL (printed), Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string persistent = Path.Combine(Path.GetTempPath(), "UnityStandIn", "PersistentData");
        static string data = Path.Combine(Path.GetTempPath(), "UnityStandIn", "Data");

        /// <summary>A desktop run, as in the editor: Android-only code is skipped.</summary>
        public static bool isEditor
        {
            get { return true; }
        }

        /// <summary>Created on first use, as Unity does.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(persistent); return persistent; }
            set { persistent = value; }
        }

        public static string dataPath
        {
            get { Directory.CreateDirectory(data); return data; }
            set { data = value; }
        }

        /// <summary>At the end of the current frame, or at once outside a frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            Engine.RequestLoad(name, true);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.LoadAsync(levelName);
        }

        /// <summary>No browser here: prints the address.</summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
