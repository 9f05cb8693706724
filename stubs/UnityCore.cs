// Stand-in for the Unity engine (UnityEngine): objects, the GameObject hierarchy, transforms, components and
// MonoBehaviour messages, coroutines and Invoke, as Unity runs them. Frames are stepped by the host (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    public class Object {
        internal bool destroyed;
        string m_name = "";

        public string name {
            get { return this is Component c ? c.gameObject.m_name : m_name; }
            set { if (this is Component c) c.gameObject.m_name = value; else m_name = value; }
        }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) {
            if (!obj) return;
            if (t > 0) Engine.DestroyLater(obj, Time.time + t); else Engine.destroyQueue.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() gives an empty
        /// array here, while Unity returns the active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
    }


    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_activeSelf = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) {
            this.name = name;
            Engine.objects.Add(this);
            var t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(t);
            foreach (var c in components) if (c != typeof(RectTransform) && c != typeof(Transform)) AddComponent(c);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (value == m_activeSelf) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        void Attach(Component c) {
            c.m_gameObject = this;
            if (c is Transform t) { transform = t; components.Insert(0, c); } else components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (type == typeof(RectTransform) || type == typeof(Transform)) {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) {
                    var old = transform;
                    var rect = new RectTransform { m_gameObject = this };
                    rect.CopyFrom(old);
                    components[0] = rect;
                    transform = rect;
                    old.destroyed = true;
                }
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type);
            SerializedDefaults.Defaults(c);
            Attach(c);
            if (activeInHierarchy && c is MonoBehaviour mb) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list) {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.AddRange(g.components.OfType<T>());
            foreach (var child in g.transform.children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.components.OfType<T>());
            return list.ToArray();
        }

        /// <summary> Calls the named method, public or private, on every MonoBehaviour of this object, as Unity does. </summary>
        public void SendMessage(string methodName, object value = null) {
            // A missing receiver is silently skipped here, while Unity's SendMessage logs an error
            // by default when nothing receives it.
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(mb, methodName, value);
        }
    }

    public class Component : Object {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        /// <summary>
        /// Compares strings only; Unity also logs an error when the tag is not defined in the
        /// project.
        /// </summary>
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Transform : Component, IEnumerable {
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;
        Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform t) {
            m_localPosition = t.m_localPosition; m_localRotation = t.m_localRotation; m_localScale = t.m_localScale;
            m_parent = t.m_parent;
            if (m_parent != null) m_parent.children[m_parent.children.IndexOf(t)] = this;
            children.AddRange(t.children);
        }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        public Vector3 position {
            get => m_parent != null ? m_parent.TransformPoint(m_localPosition) : m_localPosition;
            set => m_localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation {
            get => m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation;
            set => m_localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) {
            var local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent != null ? m_parent.TransformPoint(local) : local;
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            var q = Quaternion.Inverse(m_localRotation) * ((m_parent != null ? m_parent.InverseTransformPoint(p) : p) - m_localPosition);
            return new Vector3(q.x / m_localScale.x, q.y / m_localScale.y, q.z / m_localScale.z);
        }
        /// <summary> Moves along the transform's own axes, as Unity's default Space.Self does. </summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => m_localRotation = m_localRotation * Quaternion.Euler(eulers);

        public Transform parent { get => m_parent; set => SetParent(value); }
        public Transform root => m_parent != null ? m_parent.root : this;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public bool IsChildOf(Transform p) => this == p || (m_parent != null && m_parent.IsChildOf(p));
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary> Finds a child by name, or by a path of names such as "View/Arm". </summary>
        public Transform Find(string path) {
            Transform t = this;
            foreach (var part in path.Split('/')) {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == m_parent) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                var ps = p != null ? p.lossyScale : Vector3.one;
                m_localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !wasActive);
        }
    }

    public class RectTransform : Transform {
        /// <summary>
        /// Here it is simply the local x and y; Unity measures it from the anchors, so the values
        /// agree only when the anchor reference point sits at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Behaviour : Component {
        internal bool m_enabled = true;
        public bool enabled {
            get => m_enabled;
            set {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => m_enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            // The routine starts even on an inactive object, where Unity refuses with an error;
            // here it runs to its first yield and Engine ends it at the next resume.
            c.Resume();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) {
            foreach (var c in Engine.coroutines) if (c.owner == this && c.routine == routine) c.done = true;
        }

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class ScriptableObject : Object {
        /// <summary>
        /// Only builds the object and fills serialized defaults; Unity's CreateInstance also calls
        /// Awake and OnEnable on the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => SerializedDefaults.Defaults(new T());
    }

    /// <summary> As Unity's serializer does for a new component or asset: serialized arrays, lists, strings and
    /// serializable classes are never null. </summary>
    static class SerializedDefaults {
        internal static T Defaults<T>(T obj) {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            for (var type = obj.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType) {
                foreach (var f in type.GetFields(flags | System.Reflection.BindingFlags.DeclaredOnly)) {
                    if (f.GetValue(obj) != null || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var t = f.FieldType;
                    if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t == typeof(string)) f.SetValue(obj, "");
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
                        || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(obj, Activator.CreateInstance(t));
                }
            }
            return obj;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary> A running coroutine: a stack of enumerators (nested ones run inside) and what it waits for. </summary>
    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, atEndOfFrame;
        internal float resumeTime;
        internal int resumeFrame;
        internal Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame) =>
            !done && atEndOfFrame == endOfFrame && Time.frameCount >= resumeFrame && Time.time >= resumeTime - 1e-5f
            && (waitingFor == null || waitingFor.done);

        internal void Resume() {
            waitingFor = null;
            atEndOfFrame = false;
            while (!done && stack.Count > 0) {
                bool moved;
                try {
                    moved = stack.Peek().MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!moved) { stack.Pop(); continue; }
                var y = stack.Peek().Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                resumeFrame = Time.frameCount + 1;
                resumeTime = 0;
                if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) { atEndOfFrame = true; resumeFrame = Time.frameCount; }
                else if (y is Coroutine c) waitingFor = c;
                return;
            }
            done = true;
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 with no setter, whereas Unity lets the fixed timestep be changed.
        /// </summary>
        public static float fixedDeltaTime { get; } = .02f;
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; internal set; }
    }

    public static class Screen {
        /// <summary>
        /// A fixed 1920 by 1080, where Unity reports the actual window or display size.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) {
            Engine.exceptions.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class CreateAssetMenuAttribute : Attribute {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.Serialization {
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement {
    /// <summary>
    /// Has no members, unlike Unity's SceneManager, which loads and queries scenes.
    /// </summary>
    public static class SceneManager { }
}
