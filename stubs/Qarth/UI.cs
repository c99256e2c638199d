// Stand-in for the game framework's UI layer, written from its callers: pages and panels, the
// panel manager (a panel is the class named like its id, on a root object of that name), list
// views, the framework's own panels, resources and object pools. Missing art is a blank Sprite.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Qarth
{
    public enum EngineUI
    {
        MaskPanel,
        FloatMessagePanel,
    }

    public class AbstractPage : MonoBehaviour
    {
        public Sprite FindSprite(string spriteName, bool global = false)
        {
            return new Sprite { name = spriteName };
        }
    }

    public class AbstractPanel : AbstractPage
    {
        internal string m_UIName;
        bool m_Closing;
        readonly List<Action> m_UnRegisters = new List<Action>();
        readonly List<AbstractPanel> m_Depends = new List<AbstractPanel>();

        public virtual int sortIndex
        {
            get { return 0; }
        }

        internal void Open(bool first, object[] args)
        {
            if (first)
            {
                OnUIInit();
            }
            OnOpen();
            OnPanelOpen(args);
        }

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnClose()
        {
        }

        protected virtual void BeforDestroy()
        {
        }

        /// <summary>
        /// A second call while the panel closes does nothing.
        /// </summary>
        public void CloseSelfPanel()
        {
            if (m_Closing)
            {
                return;
            }
            m_Closing = true;
            OnClose();
            BeforDestroy();
            m_UnRegisters.ForEach(u => u());
            m_Depends.ForEach(p => p.CloseSelfPanel());
            TMonoSingleton<UIMgr>.S.m_Panels.Remove(this);
            Destroy(gameObject);
            TSingleton<EventSystem>.S.Send(EngineEventID.OnPanelUpdate);
        }

        /// <summary>
        /// Unregistered when the panel goes.
        /// </summary>
        protected void RegisterEvent<T>(T key, OnEvent fun) where T : Enum
        {
            TSingleton<EventSystem>.S.Register(key, fun);
            m_UnRegisters.Add(() => TSingleton<EventSystem>.S.UnRegister(key, fun));
        }

        /// <summary>
        /// The depending panel closes with this one.
        /// </summary>
        protected void OpenDependPanel<T>(T uiID) where T : Enum
        {
            m_Depends.Add(TMonoSingleton<UIMgr>.S.OpenPanel(uiID));
        }
    }

    public class AbstractAnimPanel : AbstractPanel
    {
        protected void HideSelfWithAnim()
        {
            transform.DOScale(0, 0.2f).OnComplete(OnPanelHideComplete);
        }

        protected virtual void OnPanelHideComplete()
        {
        }
    }

    public class UIMgr : TMonoSingleton<UIMgr>
    {
        internal readonly List<AbstractPanel> m_Panels = new List<AbstractPanel>();
        static readonly Dictionary<string, Type> s_PanelTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Opening an open panel calls OnOpen and OnPanelOpen again. No args reach the panel as null.
        /// </summary>
        public AbstractPanel OpenPanel<T>(T uiID, params object[] args) where T : Enum
        {
            string name = uiID.ToString();
            AbstractPanel panel = FindPanel(name);
            bool first = panel == null;
            if (first)
            {
                panel = (AbstractPanel)new GameObject(name).AddComponent(PanelType(name));
                panel.m_UIName = name;
                m_Panels.Add(panel);
            }
            panel.Open(first, args == null || args.Length == 0 ? null : args);
            TSingleton<EventSystem>.S.Send(EngineEventID.OnPanelUpdate);
            return panel;
        }

        public void OpenTopPanel<T>(T uiID, Action<AbstractPanel> listener, params object[] args) where T : Enum
        {
            AbstractPanel panel = OpenPanel(uiID, args);
            if (listener != null)
            {
                listener(panel);
            }
        }

        public AbstractPanel FindPanel<T>(T uiID) where T : Enum
        {
            return FindPanel(uiID.ToString());
        }

        internal AbstractPanel FindPanel(string name)
        {
            return m_Panels.Find(p => p.m_UIName == name);
        }

        public void ClosePanelAsUIID<T>(T uiID) where T : Enum
        {
            AbstractPanel panel = FindPanel(uiID);
            if (panel != null)
            {
                panel.CloseSelfPanel();
            }
        }

        static Type PanelType(string name)
        {
            Type type;
            if (!s_PanelTypes.TryGetValue(name, out type))
            {
                foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (System.Reflection.ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type t in types)
                    {
                        if (t.Name == name && typeof(AbstractPanel).IsAssignableFrom(t))
                        {
                            type = t;
                        }
                    }
                }
                s_PanelTypes[name] = type;
            }
            return type;
        }
    }

    public class MaskPanel : AbstractPanel
    {
    }

    public class FloatMsg
    {
        public string message;
    }

    public class FloatMessageItem : MonoBehaviour
    {
        public void SetFloatMsg(FloatMsg msg)
        {
            GetComponent<Text>().text = msg.message;
        }
    }

    public class FloatMessagePanel : AbstractPanel
    {
        /// <summary>
        /// Shows the text at from, floats it up from to, and closes when done.
        /// </summary>
        public void PlayFloatMessage(string msg, Vector3 from, Vector3 to)
        {
            GameObject item = new GameObject("FloatMessage");
            item.transform.SetParent(transform, false);
            item.transform.localPosition = from;
            item.AddComponent<Text>();
            item.AddComponent<FloatMessageItem>().SetFloatMsg(new FloatMsg { message = msg });
            item.transform.DOLocalMove(to + new Vector3(0, 100, 0), 0.5f).OnComplete(CloseSelfPanel);
        }
    }

    public class UListItemView : MonoBehaviour
    {
    }

    /// <summary>
    /// A list of placeholder cells named "0", "1", … under it, each passed to the renderer.
    /// </summary>
    public class IUListView : MonoBehaviour
    {
        Action<Transform, int> m_Renderer;
        readonly List<Transform> m_Cells = new List<Transform>();

        public void SetCellRenderer(Action<Transform, int> renderer)
        {
            m_Renderer = renderer;
        }

        public void SetDataCount(int count)
        {
            while (m_Cells.Count > count)
            {
                Destroy(m_Cells[count].gameObject);
                m_Cells.RemoveAt(count);
            }
            for (int i = 0; i < count; i++)
            {
                if (i == m_Cells.Count)
                {
                    m_Cells.Add(Engine.NewChild(transform, i.ToString()));
                }
                if (m_Renderer != null)
                {
                    m_Renderer(m_Cells[i], i);
                }
            }
        }
    }

    public class SoundButton
    {
        public static string defaultClickSound;
    }

    /// <summary>
    /// Art is not shipped: loading a name gives a blank Sprite of that name.
    /// </summary>
    public class ResLoader
    {
        internal readonly List<string> m_Queue = new List<string>();
        internal readonly Dictionary<string, UnityEngine.Object> m_Loaded = new Dictionary<string, UnityEngine.Object>();

        public static ResLoader Allocate(string name = null)
        {
            return new ResLoader();
        }

        public UnityEngine.Object LoadSync(string name)
        {
            UnityEngine.Object res;
            if (!m_Loaded.TryGetValue(name, out res))
            {
                m_Loaded[name] = res = new Sprite { name = name };
            }
            return res;
        }

        /// <summary>
        /// Loads everything queued.
        /// </summary>
        public void LoadSync()
        {
            m_Queue.ForEach(n => LoadSync(n));
            m_Queue.Clear();
        }
    }

    public class ResHolder : TSingleton<ResHolder>
    {
        public ResLoader loader = new ResLoader();

        public void AddRes(string name)
        {
            loader.m_Queue.Add(name);
        }
    }

    public class UIPoolStrategy : TSingleton<UIPoolStrategy>
    {
    }

    public class GameObjectPool
    {
        readonly GameObject m_Prefab;
        readonly Stack<GameObject> m_Free = new Stack<GameObject>();
        readonly List<GameObject> m_All = new List<GameObject>();

        internal GameObjectPool(GameObject prefab)
        {
            m_Prefab = prefab;
        }

        public GameObject Allocate()
        {
            GameObject go = m_Free.Count > 0 ? m_Free.Pop() : UnityEngine.Object.Instantiate(m_Prefab);
            if (!m_All.Contains(go))
            {
                m_All.Add(go);
            }
            go.SetActive(true);
            return go;
        }

        public void Recycle(GameObject go)
        {
            go.SetActive(false);
            m_Free.Push(go);
        }

        public void RemoveAllObject(bool destroyActive, bool keepPrefab)
        {
            m_All.ForEach(g => UnityEngine.Object.Destroy(g));
            m_All.Clear();
            m_Free.Clear();
        }
    }

    /// <summary>
    /// Pooled placeholder objects by name; a recycled object waits, inactive, under the manager.
    /// </summary>
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        readonly Dictionary<string, Stack<GameObject>> m_Free = new Dictionary<string, Stack<GameObject>>();

        public GameObject Allocate(string name)
        {
            Stack<GameObject> free;
            GameObject go = m_Free.TryGetValue(name, out free) && free.Count > 0 ? free.Pop() : new GameObject(name, true);
            go.transform.SetParent(null, false);
            go.SetActive(true);
            return go;
        }

        public void Recycle(GameObject go)
        {
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            Stack<GameObject> free;
            if (!m_Free.TryGetValue(go.name, out free))
            {
                m_Free[go.name] = free = new Stack<GameObject>();
            }
            if (!free.Contains(go))
            {
                free.Push(go);
            }
        }

        public GameObjectPool CreatePool(string poolName, GameObject prefab, int maxCount, int initCount, UIPoolStrategy strategy)
        {
            return new GameObjectPool(prefab);
        }
    }
}
