// Stand-in for the Unity engine (not the engine itself): game objects and their components,
// with the engine's lifecycle driven by the player (UnityPlayer.Player). Drawing objects hold
// their data and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            if (obj != null) obj.OnDestroyRequested();
        }

        internal virtual void OnDestroyRequested() { }

        /// <summary>A copy of a game object (an empty one with its name); nothing for null, as nothing is loaded in this build.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return original == null ? null : new GameObject(original.name + "(Clone)");
        }

        public override string ToString() { return name; }
    }

    /// <summary>The game's packed assets: none in this build, so Load finds nothing.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return null; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Awake runs at once, except while the player loads a scene: then it runs after all are added.</summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (!UnityPlayer.Player.loading) UnityPlayer.Player.Send(c, "Awake");
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        internal override void OnDestroyRequested() { destroyed = true; }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal override void OnDestroyRequested() { gameObject.components.Remove(this); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>The player calls Awake, Start, Update, LateUpdate, the draw messages and OnGUI by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    /// <summary>An orthographic camera whose screen is the world: one pixel a unit, the origin at the origin.</summary>
    public class Camera : Behaviour
    {
        public int pixelWidth = 1280, pixelHeight = 720;

        public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, position.y, 0); }
    }

    public class Material : Object
    {
        public void SetFloat(string name, float value) { }
        public bool SetPass(int pass) { return true; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv, uv2;
        public Color32[] colors32;

        public void Clear() { vertices = null; triangles = null; uv = null; uv2 = null; colors32 = null; }
        public void MarkDynamic() { }
    }
}
