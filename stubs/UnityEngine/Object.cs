// A plain stand-in for the Unity engine: its objects, components and transforms, with only the
// members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of what the engine owns: a name, Destroy and Instantiate.
    /// </summary>
    public class Object
    {
        private string objectName;

        public string name
        {
            get { return this is Component component ? component.gameObject.name : objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Removes a GameObject and its children from the scene at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.toDestroy.Add((GameObject)obj);
        }

        /// <summary>
        /// Clones the original's GameObject into the scene, with its components, their serialized
        /// fields and its children; given a component, returns the clone's component of that type.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = Clone(source, source.name + "(Clone)", null);
            return (T)(original is GameObject ? clone : (Object)clone.GetComponent(original.GetType()));
        }

        private static GameObject Clone(GameObject source, string name, Transform parent)
        {
            GameObject clone = new GameObject(name) { tag = source.tag };
            clone.transform.parent = parent;
            clone.SetActive(source.activeSelf);
            foreach (Component component in source.components)
            {
                Component copy = component is Transform ? clone.transform : clone.AddComponent(component.GetType());
                // Unity copies the public and [SerializeField] fields.
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            field.SetValue(copy, field.GetValue(component));
                        }
                    }
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, child.name, clone.transform);
            }
            return clone;
        }
    }

    /// <summary>
    /// A named object of the scene, made of components. One built by Host.Prefab is not in the
    /// scene and serves only to be instantiated.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public string tag = "Untagged";

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.scene.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        /// <summary>
        /// The first active object of the scene with that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.scene.Find(found => found.name == name && found.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// A script. Host calls its private Start once before its first Update, then Update each
    /// frame, while its object is active and it is enabled.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the coroutine at once up to its first yield; Host resumes it after the frame's
        /// updates until it ends or its object is destroyed or made inactive.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.Resume(this, routine);
        }
    }

    public enum Space
    {
        World, Self
    }

    /// <summary>
    /// Position, rotation about z alone and scale, relative to the parent.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        [SerializeField]
        private float angle;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0, 0, angle); }
            set { angle = value.z; }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + Turn(new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z), angle);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Turn((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition, -angle);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            float worldAngle = 0;
            for (Transform t = this; t != null; t = t.parent)
            {
                worldAngle += t.angle;
            }
            position += Turn(translation, worldAngle);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            angle += zAngle;
        }

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            double radians = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }
}
