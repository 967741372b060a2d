// Stand-in for UnityEngine.GameObject: components, hierarchy activation (OnEnable/OnDisable), polymorphic lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates a Unity game object: it keeps a component list whose first entry serves as the
    /// transform, works out activity through the parent chain, tells the host when activity changes
    /// or components are added, and finds live components on itself, its descendants or its
    /// ancestors.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_isAsset;
        internal int m_sceneIndex;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_sceneIndex = EngineHost.ActiveSceneIndex;
            EngineHost.Register(this);
            // Every object gets a RectTransform as its first component, which the transform getter
            // relies on; Unity instead gives a new game object a plain Transform.
            AddComponentInternal(typeof(RectTransform));
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public Scene scene
        {
            get { return new Scene(m_keepOnLoad ? -1 : m_sceneIndex); }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) EngineHost.ActivationChanged(this, now);
        }

        internal Component AddComponentInternal(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            EngineHost.Register(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentInternal(type);
            EngineHost.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal IEnumerable<Component> LiveComponents(Type type)
        {
            return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c));
        }

        public Component GetComponent(Type type)
        {
            return LiveComponents(type).FirstOrDefault();
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return LiveComponents(typeof(T)).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return Descendants(includeInactive).SelectMany(g => g.LiveComponents(type)).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Descendants(includeInactive).SelectMany(g => g.LiveComponents(typeof(T))).Cast<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentsInParent<T>(false).FirstOrDefault();
        }

        private T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                    list.AddRange(t.gameObject.LiveComponents(typeof(T)).Cast<T>());
            }
            return list.ToArray();
        }

        // Self first, then children depth first; inactive ones (and what lies below them) only when asked.
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.m_children.ToArray())
            {
                foreach (GameObject g in child.gameObject.Descendants(includeInactive)) yield return g;
            }
        }
    }
}
