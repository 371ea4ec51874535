// Stand-in for the Unity engine: objects, components, transforms and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones the whole hierarchy: new components, then the serialised fields copied, with
        /// references inside the hierarchy pointing at their clones.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject clone = cloneTree(original, null, clones);
            foreach (KeyValuePair<Object, Object> pair in clones)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    copyFields(from, (Component)pair.Value, clones);
                }
            }
            clone.wake();
            return clone;
        }

        public static T[] FindObjectsOfType<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Engine.ms_objects)
            {
                if (gameObject.activeInHierarchy)
                {
                    found.AddRange(gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        private static GameObject cloneTree(GameObject original, Transform parent, Dictionary<Object, Object> clones)
        {
            // The copy keeps the original's name in this stub, unlike Unity, which appends
            // "(Clone)" to the name of the instantiated root.
            GameObject clone = new GameObject(original.name, original.activeSelf);
            clone.transform.m_parent = parent;
            parent?.m_children.Add(clone.transform);
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clones[original] = clone;
            clones[original.transform] = clone.transform;
            foreach (Component component in original.m_components)
            {
                if (!(component is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(component.GetType());
                    copy.gameObject = clone;
                    clone.m_components.Add(copy);
                    clones[component] = copy;
                }
            }
            foreach (Transform child in original.transform.m_children)
            {
                cloneTree(child.gameObject, clone.transform, clones);
            }
            return clone;
        }

        // Scripts' public fields, and the engine's own component state, of the types Unity
        // serialises; plain classes such as Timer keep the clone's own initialisers.
        private static void copyFields(Component from, Component to, Dictionary<Object, Object> clones)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || type.Assembly == typeof(Object).Assembly) && isSerialised(field.FieldType))
                    {
                        field.SetValue(to, copyValue(field.GetValue(from), clones));
                    }
                }
            }
        }

        private static bool isSerialised(Type type) =>
            type.IsArray ? isSerialised(type.GetElementType()) : type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);

        private static object copyValue(object value, Dictionary<Object, Object> clones)
        {
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(copyValue(array.GetValue(i), clones), i);
                }
                return copy;
            }
            // Each clone's renderer gets a material instance of its own.
            if (value is Material material)
            {
                return new Material(material);
            }
            return value is Object original && clones.TryGetValue(original, out Object clone) ? clone : value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        private bool m_active;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            m_active = active;
            transform = new Transform();
            transform.gameObject = this;
            m_components.Add(transform);
            Engine.ms_objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only Awake runs on activation in this stub; Unity also calls OnEnable and OnDisable
            // when an object's active state changes.
            m_active = value;
            wake();
        }

        public T GetComponent<T>()
        {
            T[] found = GetComponents<T>();
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in m_components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            m_components.Add(component);
            wake();
            return component;
        }

        // Awake for each script not yet awake in this hierarchy, once it is active in it.
        internal void wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component component in m_components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_awoken)
                {
                    behaviour.m_awoken = true;
                    Engine.call(behaviour, "Awake");
                }
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                child.gameObject.wake();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Position and rotation in world space, kept as local ones under the parent; no scale.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        // Keeps the world position and rotation, as Unity does.
        public Transform parent
        {
            get => m_parent;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
            set => localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_awoken;
        internal bool m_started;

        /// <summary>
        /// Returns nothing in this stub, unlike Unity's StartCoroutine, which returns a Coroutine
        /// handle that StopCoroutine can take.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.startCoroutine(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
