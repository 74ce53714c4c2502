// Stand-in for the Unity engine's object model: game objects, components, behaviours and their
// messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, ...), with Unity's fake null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool destroyed;
        string objectName;

        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        public override string ToString()
        {
            return name;
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && !this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return go.Clone();
            if (original is Component c)
            {
                var clone = c.gameObject.Clone();
                int index = c.gameObject.components.IndexOf(c);
                return clone.components[index];
            }
            // Any Object that is neither a GameObject nor a Component comes back as the same
            // instance here, unlike Unity, which returns a copy.
            return original;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var clone = Instantiate(original);
            // The rotation argument is ignored in this stub, unlike Unity, which gives the clone
            // that rotation.
            if (clone is GameObject go) go.transform.localPosition = position;
            else if (clone is Component c) c.transform.localPosition = position;
            return clone;
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once in this stub. Unity's Destroy waits until the end of the
            // current frame, so here OnDisable and OnDestroy run inside the call and the object is
            // gone for the rest of the frame.
            if (!obj) return;
            if (obj is GameObject go) go.DestroyObject();
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            // For an object with a parent, this stub marks its root, unlike Unity, which only
            // accepts root objects and warns otherwise.
            if (go) go.Root.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool kept;
        internal bool asset;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            asset = EngineHost.buildingAsset;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal GameObject Root
        {
            get { return transform.parent == null ? this : transform.parent.gameObject.Root; }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            var behaviours = Behaviours(true);
            var wasActive = behaviours.Select(b => b.gameObject.activeInHierarchy).ToArray();
            selfActive = value;
            for (int i = 0; i < behaviours.Length; i++)
            {
                bool now = behaviours[i].gameObject.activeInHierarchy;
                if (now && !wasActive[i]) behaviours[i].Activate();
                else if (!now && wasActive[i]) behaviours[i].Deactivate();
            }
        }

        internal MonoBehaviour[] Behaviours(bool withChildren)
        {
            var list = components.OfType<MonoBehaviour>().ToList();
            if (withChildren)
            {
                foreach (Transform child in transform) list.AddRange(child.gameObject.Behaviours(true));
            }
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            if (component is MonoBehaviour mb && activeInHierarchy) mb.Activate();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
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
            var list = new List<T>();
            if (!includeInactive && !activeInHierarchy) return list.ToArray();
            list.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in transform) list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A message that no behaviour defines is skipped silently here, whereas Unity's
            // default SendMessage logs an error when there is no receiver.
            foreach (var mb in Behaviours(false)) mb.Send(methodName, value);
        }

        internal void DestroyObject()
        {
            foreach (Transform child in transform.Cast<Transform>().ToArray()) child.gameObject.DestroyObject();
            foreach (var c in components.ToArray()) c.DestroyComponent();
            transform.SetParent(null);
            destroyed = true;
            EngineHost.objects.Remove(this);
        }

        internal GameObject Clone()
        {
            var map = new Dictionary<Object, Object>();
            EngineHost.buildingAsset = false;
            var clone = CloneTree(map, null);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform))) c.Remap(map);
            clone.name = name + "(Clone)";
            foreach (var mb in clone.Behaviours(true).Where(b => b.gameObject.activeInHierarchy)) mb.Activate();
            return clone;
        }

        GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            var clone = new GameObject(name);
            clone.selfActive = selfActive;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            if (parent != null) clone.transform.SetParent(parent);
            map[this] = clone;
            map[transform] = clone.transform;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var copy = c.Copy();
                copy.Attach(clone);
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in transform) child.gameObject.CloneTree(map, clone.transform);
            return clone;
        }
    }

    public partial class Component : Object
    {
        GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        internal void Attach(GameObject go)
        {
            owner = go;
        }

        internal virtual Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        internal void Remap(Dictionary<Object, Object> map)
        {
            for (var t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(this) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(this, mapped);
                }
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            owner.SendMessage(methodName, value);
        }

        internal virtual void DestroyComponent()
        {
            owner.components.Remove(this);
            destroyed = true;
        }
    }

    public partial class Behaviour : Component
    {
        bool enabled_ = true;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                {
                    mb.Send(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return this && enabled_ && gameObject.activeInHierarchy; }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awoken = false;
            copy.started = false;
            typeof(MonoBehaviour).GetField("coroutines", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, new List<Coroutine>());
            return copy;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        internal object Send(string name, object arg = null)
        {
            var method = Method(GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal void Activate()
        {
            if (asset) return;
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled && this && gameObject.activeInHierarchy) Send("OnEnable");
        }

        internal void Deactivate()
        {
            if (enabled && awoken) Send("OnDisable");
            StopAllCoroutines();
        }

        bool asset
        {
            get { return gameObject.asset; }
        }

        internal override void DestroyComponent()
        {
            if (awoken && !destroyed)
            {
                if (enabled && gameObject.activeInHierarchy) Send("OnDisable");
                Send("OnDestroy");
            }
            StopAllCoroutines();
            base.DestroyComponent();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine, null);
            coroutines.Add(coroutine);
            coroutine.Step(false);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Method(GetType(), methodName).Invoke(this, null);
            var coroutine = new Coroutine(this, routine, methodName);
            coroutines.Add(coroutine);
            coroutine.Step(false);
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.Where(c => c.methodName == methodName).ToArray()) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
        }
    }

    public partial class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parent_;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position is the parent's world position plus the local position, ignoring the
            // parent's scale and rotation, unlike Unity, which applies both.
            get { return parent_ == null ? localPosition : parent_.position + localPosition; }
            set { localPosition = parent_ == null ? value : value - parent_.position; }
        }

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            if (parent_ != null) parent_.children.Remove(this);
            parent_ = parent;
            if (parent != null) parent.children.Add(this);
        }

        public Transform Find(string n)
        {
            Transform found = this;
            foreach (var part in n.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found == null) return null;
            }
            return found;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }
}
