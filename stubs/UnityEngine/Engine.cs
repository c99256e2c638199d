// Stand-in for the Unity player loop (the engine is not rebuilt): frames of 1/60 s on a simulated
// clock, fixed steps with the physics stand-in, lifecycle calls by name, coroutines, and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        static readonly List<Action> s_Resets = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double s_Time;
        static double s_FixedTime;
        static long s_Frame;

        public static IList<GameObject> Roots
        {
            get { return s_Roots.AsReadOnly(); }
        }

        /// <summary>
        /// Registers what Reset must empty: singletons, cached data and the like.
        /// </summary>
        public static void OnReset(Action reset)
        {
            s_Resets.Add(reset);
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray())
            {
                MarkDestroyed(go);
            }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Bodies.Clear();
            foreach (Action reset in s_Resets)
            {
                reset();
            }
            s_Time = 0;
            s_FixedTime = 0;
            s_Frame = 0;
            Random.s_Random = new System.Random(0);
        }

        public static void Run(float seconds)
        {
            double end = s_Time + seconds - FrameTime / 2;
            while (s_Time < end)
            {
                Step();
            }
        }

        public static void Step()
        {
            s_Frame++;
            s_Time += FrameTime;
            Time.deltaTime = FrameTime;
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            while (s_FixedTime + Time.fixedDeltaTime <= s_Time + 1e-9)
            {
                s_FixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (Live(mb))
                    {
                        Call(mb, "FixedUpdate");
                    }
                }
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            // LateUpdate is never sent. Each behaviour's coroutines resume straight after its own
            // Update, not after all Updates as in Unity.
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (Live(mb))
                {
                    Call(mb, "Update");
                    AdvanceCoroutines(mb);
                }
            }
        }

        /// <summary>
        /// Finds an object by its path from a root, e.g. "GamingPanel/m_ListView/0".
        /// </summary>
        public static GameObject Find(string path)
        {
            int cut = path.IndexOf('/');
            GameObject root = s_Roots.Find(g => g.name == (cut < 0 ? path : path.Substring(0, cut)));
            if (root == null || cut < 0)
            {
                return root;
            }
            Transform t = root.transform.Find(path.Substring(cut + 1));
            return t == null ? null : t.gameObject;
        }

        static bool Live(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy)
            {
                return false;
            }
            // Start is sent just before this behaviour's first FixedUpdate or Update, so it can
            // fall after other behaviours' Updates in the same frame. Unity sends every pending
            // Start before that frame's updates.
            if (!mb.m_Started)
            {
                mb.m_Started = true;
                Call(mb, "Start");
            }
            return !mb.m_Destroyed && mb.gameObject.activeInHierarchy;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
            }
        }

        /// <summary>
        /// Sends Awake/OnEnable or OnDisable through an object and its active children.
        /// </summary>
        internal static void Activate(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null)
                {
                    continue;
                }
                if (active)
                {
                    Wake(mb);
                }
                else if (mb.m_Awoken && mb.enabled)
                {
                    mb.m_Coroutines.Clear();
                    Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject, active);
                }
            }
        }

        internal static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static Transform NewChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name, true);
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        /// <summary>
        /// Prefabs and scenes are not written, so null [SerializeField] references get blank
        /// placeholders: physics parts on the object itself, anything else on a child named after
        /// the field.
        /// </summary>
        internal static void FillSerializedFields(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!f.IsDefined(typeof(SerializeField)) || ft.IsValueType || f.GetValue(mb) != null)
                    {
                        continue;
                    }
                    object value = null;
                    if (typeof(Rigidbody2D).IsAssignableFrom(ft) || typeof(Collider2D).IsAssignableFrom(ft))
                    {
                        value = go.Find(ft) ?? go.AddComponent(ft);
                    }
                    else if (ft == typeof(GameObject))
                    {
                        value = NewChild(go.transform, f.Name).gameObject;
                    }
                    else if (typeof(Transform).IsAssignableFrom(ft))
                    {
                        value = NewChild(go.transform, f.Name);
                    }
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        value = NewChild(go.transform, f.Name).gameObject.AddComponent(ft);
                    }
                    f.SetValue(mb, value);
                }
            }
        }

        /// <summary>
        /// Finds a method by name as Unity does, private ones of base classes included.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, params Type[] args)
        {
            (Type, string) key = (type, name);
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m))
            {
                return m;
            }
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            }
            s_Methods[key] = m;
            return m;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            Type[] types = Array.ConvertAll(args, a => a.GetType());
            MethodInfo m = FindMethod(mb.GetType(), name, types);
            if (m != null)
            {
                try
                {
                    m.Invoke(mb, args.Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    // The exception leaves Step with its original stack, whereas Unity logs an
                    // exception from a message and goes on with the frame.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Name = name, m_Routine = routine };
            mb.m_Coroutines.Add(co);
            Resume(mb, co);
            return co;
        }

        static void AdvanceCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.m_Coroutines.ToArray())
            {
                if (mb.m_Coroutines.Contains(co) && s_Frame > co.m_Frame && s_Time >= co.m_ResumeAt - 1e-6)
                {
                    Resume(mb, co);
                }
            }
        }

        static void Resume(MonoBehaviour mb, Coroutine co)
        {
            if (!co.m_Routine.MoveNext())
            {
                mb.m_Coroutines.Remove(co);
                return;
            }
            // Only WaitForSeconds delays a coroutine. Any other yielded value, a Coroutine
            // included, resumes it the next frame, whereas Unity waits for a yielded Coroutine to
            // finish.
            WaitForSeconds wait = co.m_Routine.Current as WaitForSeconds;
            co.m_Frame = s_Frame;
            co.m_ResumeAt = s_Time + (wait == null ? 0 : wait.m_Seconds);
        }
    }
}
