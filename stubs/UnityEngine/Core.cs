// Stand-in for the Unity engine's object model (not the engine itself): objects, components,
// transforms and MonoBehaviour with Unity's lifecycle calls, driven by the host loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return o != null && !o.m_Destroyed;
        }

        /// <summary>
        /// Prefab content is not written, so a clone is a placeholder with the original's name,
        /// scale and active state.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            // Unity copies every component and child of the original, but this clone starts with
            // only its own transform.
            GameObject clone = new GameObject(original.name + "(Clone)", true);
            clone.transform.localScale = original.transform.localScale;
            clone.SetActive(original.activeSelf);
            return clone;
        }

        public static void Destroy(Object o)
        {
            GameObject go = o as GameObject;
            // Only a GameObject is destroyed here. Any other Object is ignored, unlike Unity,
            // which removes a component passed to Destroy. The object also goes at once instead of
            // after the current frame, and OnDestroy is never sent.
            if (go == null || go.m_Destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Engine.Activate(go, false);
            }
            Engine.MarkDestroyed(go);
            go.transform.SetParent(null, false);
            Engine.s_Roots.Remove(go);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Placeholder;
        bool m_Active = true;

        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>
        /// A placeholder stands for missing prefab content: it adds the components and children
        /// that are asked of it.
        /// </summary>
        internal GameObject(string name, bool placeholder)
        {
            this.name = name;
            m_Placeholder = placeholder;
            transform = new RectTransform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            Engine.s_Roots.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get { return m_Active && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy)
            {
                Engine.Activate(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Rigidbody2D)
            {
                Engine.s_Bodies.Add((Rigidbody2D)c);
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Engine.FillSerializedFields(mb);
                Engine.s_Behaviours.Add(mb);
                if (activeInHierarchy)
                {
                    Engine.Wake(mb);
                }
            }
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            T found = Find(typeof(T)) as T;
            // Where Unity would give null, a placeholder gets a new component of any concrete
            // Component type asked for.
            if (found == null && m_Placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
            {
                found = AddComponent(typeof(T)) as T;
            }
            return found;
        }

        /// <summary>
        /// The first component assignable to the type, never adding one.
        /// </summary>
        internal Component Find(Type type)
        {
            return m_Components.Find(c => type.IsInstanceOfType(c));
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return m_GameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it sends neither OnEnable nor OnDisable, which Unity
        /// sends when a behaviour is enabled or disabled.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal string m_Name;
        internal IEnumerator m_Routine;
        internal double m_ResumeAt;
        internal long m_Frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, null, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null);
            return Engine.StartCoroutine(this, methodName, routine);
        }

        public void StopCoroutine(string methodName)
        {
            m_Coroutines.RemoveAll(c => c.m_Name == methodName);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// Every transform is a RectTransform. A child's position is its parent's plus its local
    /// position; rotation and scale are not applied to children.
    /// </summary>
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public Transform parent
        {
            get { return m_Parent; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                Engine.s_Roots.Remove(gameObject);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            else if (!gameObject.m_Destroyed)
            {
                Engine.s_Roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            if (!gameObject.m_Destroyed && was != gameObject.activeInHierarchy)
            {
                Engine.Activate(gameObject, !was);
            }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.m_Children.Find(c => c.name == part);
                // Unity returns null for a missing child, but under a placeholder the missing part
                // is created instead.
                if (next == null && t.gameObject.m_Placeholder)
                {
                    next = Engine.NewChild(t, part);
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMax;
    }
}
