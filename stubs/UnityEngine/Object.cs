// Stands in for Unity (UnityEngine): engine objects, components, Instantiate and Destroy. Only the
// members that the scripts, the start and the tests call; not Unity's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        /// <summary>
        /// Copies the original's whole hierarchy with every component and its fields. References that
        /// lead inside the original point at the copy's own objects; others are kept.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).owner;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    // Every instance field declared below Component is copied, private and
                    // non-serialized ones too, while Unity's clone copies only serialized fields
                    // and leaves the rest at their defaults. A List or other collection that is
                    // not an array is shared with the original here, where Unity gives the copy
                    // its own.
                    for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            field.SetValue(pair.Value, MapValue(field.GetValue(from), map));
                        }
                    }
                }
            }
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                Transform childCopy = Copy(child.owner, map).transform;
                childCopy.parent = copy.transform;
                childCopy.localPosition = child.localPosition;
                childCopy.localRotation = child.localRotation;
            }
            return copy;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object reference && map.TryGetValue(reference, out Object inside))
            {
                return inside;
            }
            if (value is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                for (int i = 0; i < arrayCopy.Length; i++)
                {
                    arrayCopy.SetValue(MapValue(arrayCopy.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            return value;
        }

        /// <summary>Takes effect at the end of the frame, children included.</summary>
        public static void Destroy(Object obj)
        {
            // The cast means a component passed here throws InvalidCastException, whereas Unity
            // destroys just that component.
            Host.destroyQueue.Add((GameObject)obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.owner.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity would also call OnEnable or OnDisable on the object's
            // scripts.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component component)
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any string works as a tag here, and an unknown one just finds nothing, unlike Unity,
            // which throws for a tag not defined in the project.
            return Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    /// <summary>Thrown when a script uses a component whose object was destroyed, as in Unity.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool started;

        public GameObject gameObject
        {
            get
            {
                if (destroyed)
                    throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                return owner;
            }
        }

        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once, then on in the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            // The routine starts even when the object is inactive, unlike Unity, which logs an
            // error and does not start it.
            if (coroutine.Step())
                Host.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;

        internal bool Step()
        {
            if (!routine.MoveNext())
                return false;
            resumeAt = Host.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Position, rotation (about z) and scale, local to the parent; children move and turn with it.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 lossyScale => parent == null ? localScale : new Vector3(parent.lossyScale.x * localScale.x, parent.lossyScale.y * localScale.y, parent.lossyScale.z * localScale.z);

        public Vector3 position
        {
            get
            {
                if (parent == null)
                    return localPosition;
                Vector3 scale = parent.lossyScale;
                return parent.position + parent.rotation * new Vector3(localPosition.x * scale.x, localPosition.y * scale.y, localPosition.z);
            }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parent.lossyScale;
                Vector3 local = Quaternion.Euler(0, 0, -parent.rotation.angle) * (value - parent.position);
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Euler(0, 0, value.angle - parent.rotation.angle);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.Euler(0, 0, (float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI));
        }
    }
}
