// A stand-in for the Unity engine, not the engine itself: objects, components, transforms and the
// frame loop, written from the game's calls, with the host side that a start and the tests use.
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
        internal bool _destroyed;

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);

        /// <summary>
        /// Unity removes the object only after the current frame and also accepts components. This
        /// stub marks the object and its children destroyed at once, detaches it, and fails on
        /// anything that is not a GameObject.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            go.transform.parent = null;
            go.MarkDestroyed();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.Scene().SelectMany(go => go._components).Where(type.IsInstanceOfType).ToArray<Object>();
        }

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true;
        internal bool _template;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { _gameObject = this };
            _components.Add(transform);
            Engine.Created.Add(this);
        }

        public bool activeSelf => _active;

        internal bool activeInHierarchy => _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool inScene => !_destroyed && (transform.parent is null ? !_template : transform.parent.gameObject.inScene);

        /// <summary>Active and in the scene: what gets messages and what lookups find.</summary>
        internal bool live => inScene && activeInHierarchy;

        /// <summary>Deactivating stops the coroutines below it; activating wakes the scripts.</summary>
        public void SetActive(bool value)
        {
            _active = value;
            Engine.Timers.RemoveAll(t => t.Routine != null && !t.Owner.gameObject.activeInHierarchy);
            // Only Awake is sent; unlike Unity, no OnEnable or OnDisable reaches the scripts.
            Engine.Wake(this);
        }

        public T GetComponent<T>() where T : class => _components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { _gameObject = this };
            _components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Scene().Where(go => go.tag == tag).ToArray();

        internal void MarkDestroyed()
        {
            _destroyed = true;
            foreach (Component component in _components)
            {
                component._destroyed = true;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public string tag => _gameObject.tag;

        public T GetComponent<T>() where T : class => _gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                // Inactive objects are searched too, unlike Unity's GetComponentInChildren without
                // arguments, which skips them.
                found = found ?? child.GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>() where T : class
        {
            return GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3? _localEulerAngles;
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set
            {
                _localRotation = value.Normalized();
                _localEulerAngles = null;
            }
        }

        /// <summary>Reads back the angles that were set, each 0 to 360, until the rotation is set otherwise.</summary>
        public Vector3 localEulerAngles
        {
            get { return _localEulerAngles ?? _localRotation.eulerAngles; }
            set
            {
                localRotation = Quaternion.Euler(value.x, value.y, value.z);
                _localEulerAngles = Quaternion.Wrap(value);
            }
        }

        internal Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get { return _parent is null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent is null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                Vector3 scale = _parent.lossyScale;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Quaternion rotation
        {
            get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
            set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>Setting it keeps the local values.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?._children.Remove(this);
                // Unity's parent setter keeps the world position; this one keeps localPosition, so
                // the world position moves with the new parent.
                _parent = value;
                value?._children.Add(this);
            }
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 up => rotation * Vector3.up;

        public Transform GetChild(int index) => _children[index];

        public void Rotate(Vector3 eulers) => localRotation = _localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        public void Rotate(Vector3 axis, float angle) => localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);

        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool _awake;
        internal bool _started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        public void Invoke(string methodName, float time)
        {
            Engine.Timers.Add(new Engine.Timer { Owner = this, Method = methodName, Due = Engine.Now + time });
        }

        public void StopAllCoroutines() => Engine.Timers.RemoveAll(t => t.Owner == this && t.Routine != null);

        public void CancelInvoke() => Engine.Timers.RemoveAll(t => t.Owner == this && t.Routine == null);
    }

    public class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The argument is ignored and AddComponent never consults this attribute, so, unlike
        /// Unity, adding a script does not add the components it requires.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The host side of the stand-in, in place of the engine's player loop: a start and the tests
    /// make templates, run frames with input and report contacts through it.
    /// </summary>
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public IEnumerator Routine;
            public double Due;
        }

        /// <summary>Every object made since the last Reset, in order; an object's index is its id.</summary>
        public static readonly List<GameObject> Created = new List<GameObject>();
        internal static readonly List<Timer> Timers = new List<Timer>();
        internal static double Now;

        public static void Reset()
        {
            Created.Clear();
            Timers.Clear();
            Now = 0;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        /// <summary>An object kept out of the scene, as a prefab is: it gets no messages and no lookup finds it.</summary>
        public static GameObject Template(string name)
        {
            return new GameObject(name) { _template = true };
        }

        /// <summary>The active objects in the scene.</summary>
        public static IEnumerable<GameObject> Scene() => Created.Where(go => go.live).ToList();

        /// <summary>Runs one frame: Start and Update, then due invokes and coroutines, then the bodies move.</summary>
        public static void Frame(float deltaTime, ICollection<KeyCode> held, ICollection<KeyCode> pressed, float mouseX = 0, float mouseY = 0, float scroll = 0)
        {
            Time.deltaTime = deltaTime;
            Now += deltaTime;
            Input._held = held;
            Input._pressed = pressed;
            Input._axes["Mouse X"] = mouseX;
            Input._axes["Mouse Y"] = mouseY;
            Input._axes["Mouse ScrollWheel"] = scroll;
            List<MonoBehaviour> scripts = Scene().SelectMany(go => go._components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s._started))
            {
                script._started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.gameObject.live))
            {
                Send(script, "Update");
            }
            Timers.RemoveAll(t => t.Owner._destroyed);
            foreach (Timer timer in Timers.Where(t => t.Due <= Now + 1e-6).ToList())
            {
                Timers.Remove(timer);
                if (timer.Routine == null)
                {
                    Send(timer.Owner, timer.Method);
                }
                else
                {
                    Resume(timer.Owner, timer.Routine);
                }
            }
            // Bodies move only by their velocity. Unlike Unity's physics, there is no gravity, no
            // collision and no trigger callback; the host sends triggers itself through Send.
            foreach (Rigidbody body in Scene().SelectMany(go => go._components).OfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.transform.position += body.velocity * deltaTime;
            }
        }

        /// <summary>Calls the message on each script of the object, as the engine does for contacts.</summary>
        public static void Send(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour script in target._components.OfType<MonoBehaviour>().ToList())
            {
                Send(script, message, args);
            }
        }

        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(script, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                    }
                    return;
                }
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                {
                    // Only WaitForSeconds delays. Any other yielded value is treated like null and
                    // resumes in the next frame.
                    float wait = routine.Current is WaitForSeconds w ? w._seconds : 0;
                    Timers.Add(new Timer { Owner = owner, Routine = routine, Due = Now + wait });
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>Calls Awake, once, on each script of an active scene object and its active children.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.live)
            {
                return;
            }
            foreach (MonoBehaviour script in go._components.OfType<MonoBehaviour>().Where(s => !s._awake).ToList())
            {
                script._awake = true;
                Send(script, "Awake");
            }
            foreach (Transform child in go.transform)
            {
                Wake(child.gameObject);
            }
        }

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            object value = field.GetValue(pair.Key);
                            field.SetValue(pair.Value, value is Object o && copies.ContainsKey(o) ? copies[o] : value);
                        }
                    }
                }
            }
            // The clone is always activated, unlike Unity, where an inactive original gives an
            // inactive clone.
            copy.SetActive(true);
            return copy;
        }

        /// <summary>Copies the object and its children, with fresh components, all kept asleep.</summary>
        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(parent is null ? original.name + "(Clone)" : original.name);
            copy._active = parent is null ? false : original._active;
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original._components.Where(c => !(c is Transform)))
            {
                Component fresh = (Component)Activator.CreateInstance(component.GetType());
                fresh._gameObject = copy;
                copy._components.Add(fresh);
                copies[component] = fresh;
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }
    }
}
