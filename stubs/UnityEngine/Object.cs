// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        internal bool m_keepOnLoad;
        private string m_name = string.Empty;

        public virtual string name { get { return m_name; } set { m_name = value; } }


        // A destroyed object compares equal to null, as in the engine.
        internal static bool IsNull(Object pObj) { return ReferenceEquals(pObj, null) || pObj.m_destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object pObj) { return !IsNull(pObj); }
        public override bool Equals(object pOther) { return pOther is Object ? this == (Object)pOther : pOther == null && m_destroyed; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object pObj) { Destroy(pObj, 0f); }
        public static void Destroy(Object pObj, float pTime) { if (!IsNull(pObj)) Scene.ScheduleDestroy(pObj, pTime); }
        public static void DestroyImmediate(Object pObj) { if (!IsNull(pObj)) pObj.DestroyNow(); }
        internal virtual void DestroyNow() { m_destroyed = true; }

        public static void DontDestroyOnLoad(Object pObj)
        {
            GameObject go = pObj as GameObject ?? (pObj is Component ? ((Component)pObj).gameObject : null);
            if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
            else pObj.m_keepOnLoad = true;
        }

        public static Object Instantiate(Object pOriginal) { return instantiate(pOriginal, null, null); }
        public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation) { return instantiate(pOriginal, pPosition, pRotation); }

        private static Object instantiate(Object pOriginal, Vector3? pPosition, Quaternion? pRotation)
        {
            if (IsNull(pOriginal)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (pOriginal is GameObject) return Scene.Clone((GameObject)pOriginal, pPosition, pRotation);
            Object copy = pOriginal.CloneAsset();
            copy.m_keepOnLoad = false;
            return copy;
        }

        // Copies a plain asset; assets holding other objects override it for a deep copy.
        protected internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

        public static Object[] FindObjectsOfType(Type pType)
        {
            if (pType == typeof(GameObject)) return Scene.Objects.ToArray();
            return Scene.Components<Component>().Where(c => pType.IsInstanceOfType(c)).ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type pType) { m_Type0 = pType; }
        public RequireComponent(Type pType0, Type pType1) { m_Type0 = pType0; m_Type1 = pType1; }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_isAsset;
        private string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string pName)
        {
            name = pName;
            transform = new Transform();
            attach(transform);
            Scene.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any tag is accepted here, unlike Unity, whose tag setter throws for a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }

        internal bool IsAsset { get { return transform.root.gameObject.m_isAsset; } }
        internal bool IsInScene { get { return !m_destroyed && !IsAsset; } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type pType)
        {
            foreach (RequireComponent req in pType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            }
            Component c = AddComponentNoAwake(pType);
            Scene.OnComponentAdded(c);
            return c;
        }

        internal Component AddComponentNoAwake(Type pType)
        {
            Component c = (Component)Activator.CreateInstance(pType, true);
            attach(c);
            return c;
        }

        private void attach(Component pComponent)
        {
            pComponent.m_gameObject = this;
            m_components.Add(pComponent);
        }

        public Component GetComponent(Type pType)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && pType.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        /// <summary>
        /// pIncludeInactive is ignored and every child is searched, unlike Unity, where false
        /// leaves out components on inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool pIncludeInactive) where T : Component
        {
            List<T> result = new List<T>();
            collect(this, result);
            return result.ToArray();
        }

        private static void collect<T>(GameObject pObj, List<T> pResult) where T : Component
        {
            pResult.AddRange(pObj.m_components.Where(c => !c.m_destroyed).OfType<T>());
            foreach (Transform child in pObj.transform.m_children.ToArray()) collect(child.gameObject, pResult);
        }

        public void SendMessage(string pMethodName) { sendMessage(pMethodName, null, false); }
        public void SendMessage(string pMethodName, object pValue) { sendMessage(pMethodName, pValue, true); }
        private void sendMessage(string pMethodName, object pValue, bool pHasValue)
        {
            if (!SendMessageNoError(pMethodName, pValue, pHasValue))
                Debug.LogError("SendMessage " + pMethodName + " has no receiver!");
        }

        // Sends to every script of this object; true when one had the method.
        internal bool SendMessageNoError(string pMethodName, object pValue, bool pHasValue = true)
        {
            bool received = false;
            foreach (MonoBehaviour mb in m_components.OfType<MonoBehaviour>().ToArray())
                if (!mb.m_destroyed) received |= Scene.Invoke(mb, pMethodName, pValue, pHasValue);
            return received;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string pTag) { return Scene.Objects.FirstOrDefault(o => o.tag == pTag); }
        public static GameObject FindGameObjectWithTag(string pTag) { return FindWithTag(pTag); }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            foreach (Transform child in transform.m_children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in m_components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            m_destroyed = true;
            transform.m_destroyed = true;
            if ((object)transform.parent != null) transform.parent.m_children.Remove(transform);
            Scene.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool pIncludeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(pIncludeInactive); }
        public void SendMessage(string pMethodName) { m_gameObject.SendMessage(pMethodName); }
        public void SendMessage(string pMethodName, object pValue) { m_gameObject.SendMessage(pMethodName, pValue); }

        public AudioSource audio { get { return m_gameObject.audio; } }
        public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
        public Collider collider { get { return m_gameObject.collider; } }
        public Light light { get { return m_gameObject.light; } }
        public Animation animation { get { return m_gameObject.animation; } }
        public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }

        // Removes only this component.
        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null && mb.m_awoken)
            {
                if (mb.enabled) Scene.Invoke(mb, "OnDisable");
                Scene.Invoke(mb, "OnDestroy");
            }
            m_destroyed = true;
            m_gameObject.m_components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.m_awoken) Scene.Invoke(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        // The first step runs at once; the rest, one step a frame at the end of the frame.
        public Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            if (pRoutine.MoveNext()) Scene.AddCoroutine(this, pRoutine);
            return new Coroutine();
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        // Re-parenting keeps the world pose.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                SetParentRaw(value);
                position = pos;
                rotation = rot;
            }
        }

        internal void SetParentRaw(Transform pParent)
        {
            if ((object)m_parent != null) m_parent.m_children.Remove(this);
            m_parent = pParent;
            if ((object)pParent != null) pParent.m_children.Add(this);
        }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int pIndex) { return m_children[pIndex]; }
        /// <summary>
        /// Only a direct child's exact name matches here, unlike Unity, where a name with slashes
        /// is followed as a path down the hierarchy.
        /// </summary>
        public Transform Find(string pName) { return m_children.FirstOrDefault(c => c.name == pName); }
        public Transform FindChild(string pName) { return Find(pName); }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        public bool IsChildOf(Transform pParent)
        {
            for (Transform t = this; (object)t != null; t = t.m_parent)
                if (ReferenceEquals(t, pParent)) return true;
            return false;
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return (object)m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Vector3 TransformPoint(Vector3 pPoint) { return localToWorldMatrix.MultiplyPoint(pPoint); }
        public Vector3 InverseTransformPoint(Vector3 pPoint) { return localToWorldMatrix.inverse.MultiplyPoint(pPoint); }
    }
}
