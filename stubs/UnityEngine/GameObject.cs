// Stand-in for UnityEngine.GameObject (headless engine): hierarchy, active state and components;
// lookups the scene is expected to satisfy add a blank component when none is there.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool template;
        internal bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object starts with a RectTransform in this stub, where Unity gives a plain
            // Transform to any object that is not a UI element.
            components.Add(new RectTransform { go = this });
            Scene.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parentInternal;
                return active && !template && !destroyed && (parent is null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Scene.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(UI.Graphic)) type = typeof(UI.Image);
            Component component = (Component)Activator.CreateInstance(type, true);
            component.go = this;
            components.Add(component);
            Scene.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            T found = components.OfType<T>().FirstOrDefault();
            // When nothing is found and the scene may add the type, this stub adds a blank
            // component and returns it, where Unity would return null.
            return found != null || !Scene.CanAdd(typeof(T)) ? found : (T)(object)AddComponent(typeof(T));
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            // An inactive label still counts: the scene is expected to hold what the code looks up.
            T found = FindInChildren<T>(includeInactive);
            if (found == null) found = FindInChildren<T>(true);
            return found != null || !Scene.CanAdd(typeof(T)) ? found : (T)(object)AddComponent(typeof(T));
        }

        private T FindInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T found = components.OfType<T>().FirstOrDefault();
            foreach (Transform child in transform.children)
            {
                if (found != null) break;
                if (includeInactive || child.gameObject.activeSelf) found = child.gameObject.FindInChildren<T>(includeInactive);
            }
            return found;
        }
    }
}
