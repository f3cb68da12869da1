// Plain stand-in for the Unity engine (not rebuilt): only the members the plugin calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // Nothing here destroys an object, so each one made stays live.
        internal static readonly List<Object> live = new List<Object>();
        private readonly int id;
        public string name;

        public Object() { live.Add(this); id = live.Count; }

        public int GetInstanceID() { return id; }
    }

    public class MonoBehaviour : Object
    {
        public void SendMessage(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
        }
    }

    public class Font : Object
    {
        public string[] fontNames;
        public bool dynamic = true;

        public Font(string name) { this.name = name; fontNames = new[] { name }; }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.live.OfType<T>().ToArray(); }
    }

    public static class Time
    {
        // The host sets this for each frame it runs.
        public static float unscaledDeltaTime;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            if (sceneLoaded != null) sceneLoaded(new Scene(), LoadSceneMode.Single);
        }
    }
}
