// Stand-in for Unity's core (UnityEngine): objects, components and their messages, transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Here destruction is immediate and OnDestroy is never sent, whereas Unity delays it to
        /// the end of the current frame and then calls OnDestroy. A destroyed component here gets
        /// no OnDisable either.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) go.Propagate(false, true);
                go.transform.parent = null;
                Scene.objects.Remove(go);
                go.MarkDestroyed();
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        /// <summary>
        /// Does nothing in this stub; Unity keeps the object alive when another scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static Object FindObjectOfType(Type type) =>
            Scene.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        /// <summary>Clones the tree of a GameObject with its components, pointing references inside the tree at the copies.</summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            // Setting parent keeps the clone's world pose. Unity's Instantiate with a parent
            // instead applies the original's values relative to that parent.
            copy.transform.parent = parent;
            if (copy.activeInHierarchy) copy.Propagate(true, true);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name, whereas Unity appends (Clone) to it.
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, hideFlags = source.hideFlags };
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform, s = source.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in s.children)
            {
                Clone(child.gameObject, map).transform.SetParentLocal(t);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of game scripts are skipped even when marked SerializeField,
                    // and values such as lists are shared with the source. Unity copies serialized
                    // private fields and gives the clone its own serialized lists.
                    if (!engine && !f.IsPublic) continue;
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    else if (v is Object[] array && !(v is Material[]))
                    {
                        var a = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < a.Length; i++) a[i] = array[i] != null && map.TryGetValue(array[i], out mapped) ? mapped : array[i];
                        v = a;
                    }
                    f.SetValue(to, v);
                }
            }
        }

        /// <summary>
        /// Equality is by reference only, so Equals(null) on a destroyed object is false; Unity's
        /// Equals treats it as equal to null, as == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }
        public string tag = "Untagged";
        public int layer;
        public HideFlags hideFlags;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Scene.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) c.Enable();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Propagate(value, true);
        }

        internal void Propagate(bool on, bool root)
        {
            if (!root && !active) return;
            foreach (Component c in components.ToList())
            {
                if (on) c.Enable();
                else if (c.awoken) Messages.Send(c, "OnDisable");
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.Propagate(on, false);
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children.ToList()) { Scene.objects.Remove(child.gameObject); child.gameObject.MarkDestroyed(); }
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            gameObject.Tree().Where(g => g == gameObject || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal void Enable()
        {
            if (!awoken) { awoken = true; Messages.Send(this, "Awake"); }
            // OnEnable is sent even when the behaviour's enabled is false, and Propagate sends
            // OnDisable regardless of it; Unity sends neither to a disabled behaviour.
            if (!destroyed) Messages.Send(this, "OnEnable");
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it sends no OnEnable or OnDisable, unlike Unity's
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Scene.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Scene.invokes.RemoveAll(i => i.target == this && i.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this };
            Scene.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal int frame;
        internal bool done;

        internal void Step()
        {
            frame = Time.frameCount;
            if (done || !routine.MoveNext()) { done = true; return; }
            // Only WaitForSeconds delays. Any other yielded value, including another coroutine,
            // resumes next frame, whereas Unity waits for a yielded coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds - 0.0001f : 0f;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Local scale is left unchanged, so world scale changes under a scaled parent; Unity
            // keeps the world scale as well.
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParentLocal(value);
                position = p;
                rotation = r;
            }
        }

        internal void SetParentLocal(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Quaternion r = parentTransform.rotation;
                Vector3 s = parentTransform.lossyScale;
                Vector3 v = new Quaternion(-r.x, -r.y, -r.z, r.w) * (value - parentTransform.position);
                localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set
            {
                Quaternion r = parentTransform == null ? Quaternion.identity : parentTransform.rotation;
                localRotation = new Quaternion(-r.x, -r.y, -r.z, r.w) * value;
            }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 up => rotation * Vector3.up;
        public Transform GetChild(int index) => children[index];
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string message)
        {
            if (cache.TryGetValue((type, message), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
            }
            return cache[(type, message)] = m;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), message);
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("Exception in " + c.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }
    }

    /// <summary>What the editor's scene holds at run time, and the frame loop that drives it.</summary>
    static class Scene
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        static List<MonoBehaviour> Live() => objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        internal static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Messages.Send(b, "Start");
            }
            Physics.Step();
            foreach (MonoBehaviour b in Live()) Messages.Send(b, "Update");
            foreach (var due in invokes.Where(i => i.time <= Time.time + 0.0001f).ToList())
            {
                invokes.Remove(due);
                if (!due.target.destroyed) Messages.Send(due.target, due.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                // Coroutines of an inactive object still run here; Unity stops them when the
                // object is deactivated.
                if (!co.done && !co.owner.destroyed && co.frame < Time.frameCount && co.resumeAt <= Time.time) co.Step();
            }
            coroutines.RemoveAll(co => co.done);
            foreach (MonoBehaviour b in Live()) Messages.Send(b, "LateUpdate");
        }

        internal static void Clear()
        {
            foreach (GameObject g in objects.ToList()) g.MarkDestroyed();
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
        }
    }
}
