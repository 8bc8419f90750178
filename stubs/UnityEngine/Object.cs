// Stands in for the Unity engine: game objects, their transforms and components, scripts and
// Instantiate, only as far as the game's scripts, the example and the tests use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Only objects that are in the scene and active are found, as in Unity.
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) => Application.doomed.Add(obj);

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Vector3 rotation)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = Copy(original.transform, copies);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // References inside the copy point at the copy's own parts; the rest stay as they were.
            foreach (var component in copies.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        if (value is Object one && copies.TryGetValue(one, out var own))
                            field.SetValue(component, own);
                        else if (value is Object[] many)
                        {
                            var mapped = (Object[])many.Clone();
                            for (var i = 0; i < mapped.Length; i++)
                                if (mapped[i] != null && copies.TryGetValue(mapped[i], out var mine))
                                    mapped[i] = mine;
                            field.SetValue(component, mapped);
                        }
                    }
            return copy;
        }

        static GameObject Copy(Transform original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.gameObject.activeSelf);
            copy.transform.rotation = original.rotation;
            copies[original.gameObject] = copy;
            copies[original] = copy.transform;
            foreach (var component in original.gameObject.components.Skip(1))
            {
                // A shallow copy: lists and other non-Object fields are shared with the original,
                // whereas Unity gives the copy its own copies of serialized fields.
                var clone = (Component)component.MemberwiseClone();
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (var child in original.children)
            {
                var childCopy = Copy(child, copies).transform;
                childCopy.SetParent(copy.transform);
                childCopy.localPosition = child.localPosition;
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool gone;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => !gone && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Compares whole names only; Unity's Find also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public new string name => gameObject.name;

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        // Kept as Euler angles in degrees, not as a quaternion.
        public Vector3 rotation;

        public Vector3 position
        {
            // Ignores the parent's rotation and scale, which Unity applies to the local offset.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index) => children[index];

        // Turns forward (+z) toward the point.
        public void LookAt(Vector3 point)
        {
            var way = point - position;
            rotation = new Vector3((float)(-Math.Atan2(way.y, Math.Sqrt(way.x * way.x + way.z * way.z)) * 180 / Math.PI),
                (float)(Math.Atan2(way.x, way.z) * 180 / Math.PI), 0);
        }

        public void Rotate(Vector3 axis, float angle) => rotation += axis * angle;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Unity finds Start, Update and the rest by name, private ones too.
        internal object Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

        public void StartCoroutine(string methodName) => Application.Resume(this, (IEnumerator)Call(methodName));
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
