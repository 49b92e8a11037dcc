using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Normal writes the BinaryFormatter bytes as they are.
    /// </summary>
    public enum SaveMode
    {
        Normal
    }

    /// <summary>
    /// Saves and loads serializable objects in Application.persistentDataPath.
    /// </summary>
    public static class FileSerializer
    {
        public static bool Exists(string file)
        {
            return File.Exists(FullPath(file));
        }

        /// <summary>
        /// False when the file is missing or cannot be read; data is then a new T.
        /// </summary>
        public static bool DeSerialize<T>(string file, SaveMode mode, out T data) where T : new()
        {
            data = default(T);
            try
            {
                byte[] bytes = File.ReadAllBytes(FullPath(file));
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    data = (T)new BinaryFormatter().Deserialize(stream);
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("FileSerializer: cannot read " + file + ": " + e.Message);
                data = new T();
                return false;
            }
        }

        /// <summary>
        /// False when the data cannot be serialized or the file cannot be written.
        /// </summary>
        public static bool Serialize<T>(string file, T data, SaveMode mode)
        {
            try
            {
                byte[] bytes;
                using (MemoryStream stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, data);
                    bytes = stream.ToArray();
                }
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllBytes(FullPath(file), bytes);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("FileSerializer: cannot write " + file + ": " + e.Message);
                return false;
            }
        }

        static string FullPath(string file)
        {
            return Path.Combine(Application.persistentDataPath, file);
        }
    }
}
