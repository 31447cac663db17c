// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// RectTransform. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_strName = "";
        internal bool m_bDestroyed;

        public virtual string name { get { return m_strName; } set { m_strName = value; } }

        static bool IsNull(Object o) { return o is null || o.m_bDestroyed; }
        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool bANull = IsNull(a), bBNull = IsNull(b);
            return (bANull || bBNull) ? bANull && bBNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // Runs again the builder that made the original's prefab (see Engine.Prefab).
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
        // Deferred to the end of the current Step (or the first Step t seconds later).
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_lstComp = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bPrefab;
        internal GameObject m_buildRoot;            // root of the builder run that made this object
        internal Func<GameObject> m_builder;        // set on build roots

        public GameObject(string name)
        {
            this.name = name;
            Engine.OnCreate(this);
            // Every object gets a RectTransform as its first component, where Unity gives a plain
            // GameObject a Transform, so a lookup for RectTransform finds one on any object here.
            Attach(new RectTransform());
        }

        public Transform transform { get { return (Transform)m_lstComp[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_bActive; } }
        public bool activeInHierarchy
        {
            get { return m_bActive && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) { m_bActive = value; }

        public T GetComponent<T>()
        {
            foreach (Component c in m_lstComp) if (c is T t) return t;
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            List<T> lst = new List<T>();
            foreach (Component c in m_lstComp) if (c is T t) lst.Add(t);
            return lst.ToArray();
        }
        // Depth first, this object included; inactive objects only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> lst = new List<T>();
            Collect(lst, includeInactive);
            return lst.ToArray();
        }
        void Collect<T>(List<T> lst, bool bInactive)
        {
            if (!bInactive && !activeInHierarchy) return;
            foreach (Component c in m_lstComp) if (c is T t) lst.Add(t);
            foreach (Transform child in transform.m_lstChild) child.gameObject.Collect(lst, bInactive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        // Created by reflection so private constructors run (the forms build their Fsm there).
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            return Attach((Component)Activator.CreateInstance(type, true));
        }
        Component Attach(Component c)
        {
            c.m_gameObject = this;
            m_lstComp.Add(c);
            Engine.OnAddComponent(c);
            return c;
        }

        // Scene objects only (not prefab templates), active in the hierarchy.
        public static GameObject Find(string name) { return Engine.Find(name); }

        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true); }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Fixed at true with no setter, while Unity lets code set enabled to switch a component on
        /// or off.
        /// </summary>
        public bool enabled { get; } = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    // Awake, Start, Update, LateUpdate, OnDestroy, OnApplicationPause/Focus are found by reflection.
    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken, m_bStarted;
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal List<Transform> m_lstChild = new List<Transform>();
        Vector3 m_vLocalPosition;
        Quaternion m_qLocalRotation = Quaternion.identity;
        Vector3 m_vLocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_vLocalPosition; } set { m_vLocalPosition = value; } }
        public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = value; } }
        public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_vLocalPosition : m_parent.localToWorldMatrix.MultiplyPoint(m_vLocalPosition); }
            set { m_vLocalPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_qLocalRotation : m_parent.rotation * m_qLocalRotation; }
            set { m_qLocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        // World scale, ignoring the skew a rotated parent would add.
        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_vLocalScale : Vector3.Scale(m_parent.lossyScale, m_vLocalScale); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_vLocalPosition, m_qLocalRotation, m_vLocalScale);
                return m_parent == null ? m : m_parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        // Setting the parent keeps the world position, rotation and scale, as SetParent(p) does.
        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 vPos = position, vScale = lossyScale;
            Quaternion qRot = rotation;
            if (m_parent != null) m_parent.m_lstChild.Remove(this);
            m_parent = p;
            if (p != null) p.m_lstChild.Add(this);
            if (!worldPositionStays) return;
            position = vPos;
            rotation = qRot;
            if (p != null)
            {
                Vector3 s = p.lossyScale;
                vScale = new Vector3(s.x == 0 ? 0 : vScale.x / s.x, s.y == 0 ? 0 : vScale.y / s.y, s.z == 0 ? 0 : vScale.z / s.z);
            }
            m_vLocalScale = vScale;
        }

        public int childCount { get { return m_lstChild.Count; } }
        public Transform GetChild(int index) { return m_lstChild[index]; }
        /// <summary>
        /// A root object gives 0 here; Unity gives its place among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_lstChild.IndexOf(this); }
    }

    // Anchors are taken as joined at the parent's pivot, so the size is sizeDelta.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// Fixed at the centre with no setter, unlike Unity, where the pivot can be set.
        /// </summary>
        public Vector2 pivot { get; } = new Vector2(0.5f, 0.5f);
        public Rect rect
        {
            get { Vector2 s = sizeDelta; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); }
        }
    }
}
