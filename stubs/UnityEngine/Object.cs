// A plain stand-in for the game engine's API: objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return EngineHost.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return EngineHost.Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            EngineHost.Destroy(obj);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform; this stub adds a RectTransform,
            // which transform then returns as the first component.
            AddComponent<RectTransform>();
            EngineHost.roots.Add(this);
        }

        internal GameObject() { }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !destroyed); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) { return; }
            activeSelf = value;
            EngineHost.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) { return t; }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            EngineHost.Refresh(this);
            return c;
        }
    }

    public class Component : Object
    {
        [field: NonSerialized] public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        // The engine's bookkeeping: Awake done, OnEnable in force, Start done.
        [NonSerialized] internal bool awoken, enabledInScene, started;

        public void StartCoroutine(IEnumerator routine)
        {
            EngineHost.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            else { EngineHost.roots.Remove(gameObject); }
            parentTransform = newParent;
            if (newParent != null) { newParent.children.Add(this); }
            else { EngineHost.roots.Add(gameObject); }
            EngineHost.Refresh(gameObject);
        }

        public void Rotate(Vector3 eulers)
        {
            // Adds the angles axis by axis without wrapping. Unity composes rotations and keeps
            // localEulerAngles within 0 to 360, so the two agree only for one-axis turns inside
            // that range.
            localEulerAngles = new Vector3(localEulerAngles.x + eulers.x, localEulerAngles.y + eulers.y, localEulerAngles.z + eulers.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Rect rect { get; set; }
    }
}
