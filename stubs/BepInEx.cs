// Plain stand-in for the BepInEx mod loader (not rebuilt): only the members the plugin calls.
using System;
using System.Globalization;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string GUID, Name;

        /// <summary>
        /// The version argument is dropped here; BepInEx's own attribute keeps it as Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version) { GUID = guid; Name = name; }
    }

    public class PluginInfo
    {
        public string Location;
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected ManualLogSource Logger;
        protected ConfigFile Config;
        public PluginInfo Info;

        protected BaseUnityPlugin()
        {
            var meta = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(meta.Name);
            // The loader keeps each cfg under the game's folder.
            Config = new ConfigFile("BepInEx/config/" + meta.GUID + ".cfg");
            Info = new PluginInfo { Location = GetType().Assembly.Location };
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value;
    }

    public class ConfigFile
    {
        private readonly string path;

        public ConfigFile(string path) { this.path = path; }

        /// <summary>
        /// Unlike BepInEx, this Bind never writes the file, ignores the description and returns a
        /// new entry on every call.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T> { Value = defaultValue };
            var current = "";
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                var pair = line.Split(new[] { '=' }, 2);
                if (line.StartsWith("[")) current = line.Trim('[', ']');
                else if (current == section && pair.Length == 2 && pair[0].Trim() == key)
                    entry.Value = (T)Convert.ChangeType(pair[1].Trim(), typeof(T), CultureInfo.InvariantCulture);
            }
            return entry;
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string name;

        public ManualLogSource(string name) { this.name = name; }

        public void LogInfo(object data) { Console.WriteLine("[Info: " + name + "] " + data); }

        public void LogWarning(object data) { Console.WriteLine("[Warning: " + name + "] " + data); }
    }
}
