// Stand-in for UnityEngine.GameObject, Component, Behaviour and MonoBehaviour (Unity engine):
// component lookups, activation, coroutines and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformComponent;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal GameObject prefabSource;
        [NonSerialized] internal bool sceneRoot;
        private bool active = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] types) : this(name, true, types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform))
        {
            foreach (Type type in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool inScene, Type transformType)
        {
            this.name = name;
            transformComponent = (Transform)Activator.CreateInstance(transformType);
            transformComponent.owner = this;
            components.Add(transformComponent);
            if (inScene)
            {
                Engine.AddRoot(this);
            }
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                {
                    return false;
                }
                Transform parent = transformComponent.parent;
                return parent == null ? !isAsset && Engine.IsRoot(this) : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            if (value)
            {
                Engine.Wake(this);
            }
            else
            {
                Engine.StopRoutines(this);
            }
        }

        internal void SetActiveQuietly(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                Engine.Wake(this);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        // The object searched from is always included; its children count while active themselves.
        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transformComponent)
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    child.gameObject.CollectInChildren(found, includeInactive);
                }
            }
        }

        /// <summary>
        /// Tags are not checked against a list of defined tags: any string is compared to the tag
        /// field. Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string value)
        {
            return tag == value;
        }

        /// <summary>
        /// Only an exact name match is found. Unity reads a name that contains '/' as a hierarchy
        /// path; this stub does not.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.ActiveComponents<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transformComponent; }
        }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set
            {
                if (owner != null)
                {
                    owner.name = value;
                }
            }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public bool CompareTag(string value)
        {
            return owner.tag == value;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            // Setting this only stores the flag, and no OnEnable or OnDisable call follows. Unity
            // sends those messages when the value changes.
            set { isEnabled = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && owner != null && owner.activeInHierarchy; }
        }
    }

    public sealed class Coroutine
    {
        [NonSerialized] internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        [NonSerialized] internal MonoBehaviour owner;
        [NonSerialized] internal float resumeAt;
        [NonSerialized] internal bool done;
        [NonSerialized] internal int startFrame;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);
            Engine.StartRoutine(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Engine.StopRoutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

    }
}
