// Stand-in for the game framework's core, written from its callers: singletons, the event system,
// the real-time timer, logging and string helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Qarth
{
    public class TSingleton<T> where T : class, new()
    {
        static T s_Instance;

        static TSingleton()
        {
            Engine.OnReset(() => s_Instance = null);
        }

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new T();
                }
                return s_Instance;
            }
        }
    }

    public class MonoSingleton : MonoBehaviour
    {
        public static bool isApplicationQuit;

        static MonoSingleton()
        {
            Engine.OnReset(() => isApplicationQuit = false);
        }
    }

    /// <summary>
    /// Finds the object carrying T, or makes one named after T.
    /// </summary>
    public class TMonoSingleton<T> : MonoSingleton where T : TMonoSingleton<T>
    {
        static T s_Instance;

        static TMonoSingleton()
        {
            Engine.OnReset(() => s_Instance = null);
        }

        public static T S
        {
            get
            {
                if (!s_Instance)
                {
                    s_Instance = Engine.s_Behaviours.Find(b => b is T && !b.m_Destroyed) as T;
                }
                if (!s_Instance)
                {
                    s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_Instance;
            }
        }
    }

    public enum EngineEventID
    {
        OnPanelUpdate,
    }

    public delegate void OnEvent(int key, params object[] param);

    /// <summary>
    /// Listeners by enum type and value, so keys of different enums never collide.
    /// </summary>
    public class EventSystem : TSingleton<EventSystem>
    {
        readonly Dictionary<string, List<OnEvent>> m_Listeners = new Dictionary<string, List<OnEvent>>();

        List<OnEvent> Listeners<T>(T key) where T : Enum
        {
            string name = typeof(T).FullName + "." + key;
            List<OnEvent> list;
            if (!m_Listeners.TryGetValue(name, out list))
            {
                m_Listeners[name] = list = new List<OnEvent>();
            }
            return list;
        }

        public void Register<T>(T key, OnEvent fun) where T : Enum
        {
            List<OnEvent> list = Listeners(key);
            if (!list.Contains(fun))
            {
                list.Add(fun);
            }
        }

        public void UnRegister<T>(T key, OnEvent fun) where T : Enum
        {
            Listeners(key).Remove(fun);
        }

        public void Send<T>(T key, params object[] param) where T : Enum
        {
            List<OnEvent> list = Listeners(key);
            foreach (OnEvent fun in list.ToArray())
            {
                // One listener may unregister another while the event goes round.
                if (list.Contains(fun))
                {
                    fun(Convert.ToInt32(key), param);
                }
            }
        }
    }

    /// <summary>
    /// Calls back on the host loop's real-time clock; ids start at 1.
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        class Item
        {
            public int id;
            public Action<int> callback;
            public float delay;
            public int count;
            public int fired;
            public float next;
        }

        readonly List<Item> m_Items = new List<Item>();
        int m_LastId;

        public int Post2Really(Action<int> callback, float delay, int count)
        {
            Item item = new Item { id = ++m_LastId, callback = callback, delay = delay, count = count, next = Time.realtimeSinceStartup + delay };
            m_Items.Add(item);
            return item.id;
        }

        public void Cancel(int id)
        {
            m_Items.RemoveAll(i => i.id == id);
        }

        void Update()
        {
            foreach (Item item in m_Items.ToArray())
            {
                if (!m_Items.Contains(item) || Time.realtimeSinceStartup < item.next - 1e-4f)
                {
                    continue;
                }
                item.fired++;
                item.next += item.delay;
                if (item.count > 0 && item.fired >= item.count)
                {
                    m_Items.Remove(item);
                }
                item.callback(item.fired);
            }
        }
    }

    public static class Log
    {
        public static void i(string msg)
        {
            Console.WriteLine(msg);
        }

        public static void w(string msg)
        {
            Console.WriteLine("Warning: " + msg);
        }
    }

    public static class Helper
    {
        public static double String2Double(string value)
        {
            double result;
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            return result;
        }

        public static int String2Int(string value)
        {
            int result;
            int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            return result;
        }

        public static bool String2Bool(string value)
        {
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "x,y,z"; missing parts are 0.
        /// </summary>
        public static Vector3 String2Vector3(string value)
        {
            string[] parts = value.Split(',');
            float[] v = new float[3];
            for (int i = 0; i < 3 && i < parts.Length; i++)
            {
                v[i] = (float)String2Double(parts[i]);
            }
            return new Vector3(v[0], v[1], v[2]);
        }
    }
}
