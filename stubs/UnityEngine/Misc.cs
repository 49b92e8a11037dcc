// Stand-in for UnityEngine's small services (Unity is not here): Random, Gizmos (no-ops: nothing is drawn),
// Screen (1280x720), SystemInfo (a stable id of this machine) and QualitySettings (Unity's default levels).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max)
        {
            return min + (float)System.Random.Shared.NextDouble() * (max - min);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public static class SystemInfo
    {
        static string id;

        /// <summary>40 hex characters: SHA-1 of /etc/machine-id, or of the machine name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                    id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
                }
                return id;
            }
        }
    }

    public static class QualitySettings
    {
        const int DefaultLevel = 3;
        static int level = DefaultLevel;

        // Unity's six default levels: Fastest, Fast, Simple, Good, Beautiful, Fantastic.
        const int Levels = 6;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Math.Max(0, Math.Min(Levels - 1, index));
        }

        internal static void Reset()
        {
            level = DefaultLevel;
        }
    }
}
