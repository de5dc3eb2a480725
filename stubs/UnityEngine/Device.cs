// Stands in for the Unity engine: the log, PlayerPrefs and the device (SystemInfo) as this machine
// gives them. PlayerPrefs are kept in PlayerPrefs.json in the working directory.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        const string FILE = "PlayerPrefs.json";

        static Dictionary<string, string> Read()
        {
            return File.Exists(FILE) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FILE)) : new Dictionary<string, string>();
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Read().TryGetValue(key, out var value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FILE, JsonConvert.SerializeObject(prefs));
        }
    }

    public enum TextureFormat
    {
        ASTC_RGB_6x6
    }

    public static class SystemInfo
    {
        const string MACHINE_ID = "/etc/machine-id";

        // "n/a" is Unity's value for a device with no id; both may be set to describe another device.
        public static string deviceUniqueIdentifier = ReadMachineId();
        public static List<TextureFormat> supportedTextureFormats = new List<TextureFormat>();

        static string ReadMachineId()
        {
            var id = File.Exists(MACHINE_ID) ? File.ReadAllText(MACHINE_ID).Trim() : "";
            return id == "" ? "n/a" : id;
        }

        public static bool SupportsTextureFormat(TextureFormat format)
        {
            return supportedTextureFormats.Contains(format);
        }
    }
}
