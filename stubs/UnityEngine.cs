// Stand-in for the Unity engine: only the members that are called.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class ScriptableObject : Object { }

    public class WaitForEndOfFrame { }

    public class MonoBehaviour : Object
    {
        // There is no frame loop, so the routine runs straight through.
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext()) { }
        }
    }

    public class GameObject : Object
    {
        public GameObject(string name) => this.name = name;

        // Creates the component and calls its private Awake, as the engine does.
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new();
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public static class Resources
    {
        private static readonly List<(string Path, Object Asset)> assets = new();

        public static void Add(string path, Object asset) => assets.Add((path, asset));

        public static T[] LoadAll<T>(string folder) where T : Object =>
            assets.Where(a => a.Path.StartsWith(folder)).Select(a => a.Asset).OfType<T>().ToArray();
    }
}
