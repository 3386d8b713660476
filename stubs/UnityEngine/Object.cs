// Stand-in for the Unity engine: objects, game objects, components and the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        internal virtual bool alive => true;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.alive, bNull = b is null || !b.alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy();
            copy.name += "(Clone)";
            Player.roots.Add(copy);
            Player.Activate(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued for destruction here; destroying a component does
            // nothing, whereas Unity removes it.
            if (obj is GameObject go) Player.destroyQueue.Add(go);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            Transform t = target.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed, kept;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Player.roots.Add(this);
            Player.dirty = true;
        }

        internal override bool alive => !destroyed;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Player.dirty = true;
            if (value) Player.Activate(this);
            else foreach (GameObject go in Player.Walk(this, false))
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) b.live = false;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Player.dirty = true;
            Player.Activate(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        // Self first, then the children depth-first; active objects only unless includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (GameObject go in Player.Walk(this, !includeInactive)) found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Player.All(true))
                if (go.name == name) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Player.All(true))
                if (go.tag == tag) found.Add(go);
            return found.ToArray();
        }

        // A copy of this object with its children and components, not yet in the scene.
        internal GameObject Copy()
        {
            var go = (GameObject)MemberwiseClone();
            go.kept = false;
            go.components = new List<Component>();
            foreach (Component c in components)
            {
                Component copy = c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
            }
            go.transform = (Transform)go.components[0];
            foreach (Transform child in transform.children)
                child.gameObject.Copy().transform.SetParent(go.transform, false);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool alive => !gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation;
        /// <summary>
        /// This returns the local rotation and ignores the parents, whereas Unity gives the world
        /// rotation.
        /// </summary>
        public Quaternion rotation => localRotation;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored here, whereas Unity adjusts the local position when it is
        /// true.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parent is null) Player.roots.Remove(gameObject);
            else parent.children.Remove(this);
            parent = newParent;
            if (newParent is null) Player.roots.Add(gameObject);
            else newParent.children.Add(this);
            Player.dirty = true;
        }

        internal override Component Copy()
        {
            var t = (Transform)base.Copy();
            t.children = new List<Transform>();
            t.parent = null;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchorMin, anchorMax, pivot, anchoredPosition, offsetMax;
        /// <summary>
        /// The rect always starts at 0,0 with size sizeDelta, whereas Unity offsets it by the pivot
        /// and sizes it from the anchors too.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;
        internal Action[] messages;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            if (Player.Step(co)) Player.coroutines.Add(co);
            return co;
        }

        internal override Component Copy()
        {
            var b = (MonoBehaviour)base.Copy();
            b.awoken = b.started = b.live = false;
            b.messages = null;
            return b;
        }
    }
}
