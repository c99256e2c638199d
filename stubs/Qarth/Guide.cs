// Stand-in for the game framework's guide (tutorial) runner, written from its callers: it reads the
// game's Config/guide.json, starts the triggers of every unfinished guide, runs one guide at a time
// once all its triggers are ready, step by step, and saves each guide's end in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public interface ITrigger
    {
        bool isReady { get; }

        void SetParam(object[] param);

        void Start(Action<bool, ITrigger> l);

        void Stop();
    }

    public interface IUINodeFinder
    {
        Transform FindNode(bool search);
    }

    /// <summary>
    /// Finds "Panel/child/…" among the open panels.
    /// </summary>
    public class UINodeFinder : IUINodeFinder
    {
        readonly string m_Path;

        public UINodeFinder(string path)
        {
            m_Path = path;
        }

        public Transform FindNode(bool search)
        {
            int cut = m_Path.IndexOf('/');
            AbstractPanel panel = TMonoSingleton<UIMgr>.S.FindPanel(cut < 0 ? m_Path : m_Path.Substring(0, cut));
            if (panel == null)
            {
                return null;
            }
            return cut < 0 ? panel.transform : panel.transform.Find(m_Path.Substring(cut + 1));
        }
    }

    public abstract class AbstractGuideCommand
    {
        GuideStep m_Step;

        public virtual void SetParam(object[] param)
        {
        }

        internal void Start(GuideStep step)
        {
            m_Step = step;
            OnStart();
        }

        internal void Finish(bool forceClean)
        {
            OnFinish(forceClean);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnFinish(bool forceClean)
        {
        }

        /// <summary>
        /// Ends the step; nothing happens once it has ended.
        /// </summary>
        protected void FinishStep()
        {
            if (m_Step != null)
            {
                m_Step.Finish();
            }
        }
    }

    /// <summary>
    /// Starts all its commands and ends when one finishes it; every command then gets OnFinish.
    /// </summary>
    internal class GuideStep
    {
        readonly List<AbstractGuideCommand> m_Commands;
        readonly Action m_OnEnd;
        internal bool finished;

        internal GuideStep(List<AbstractGuideCommand> commands, Action onEnd)
        {
            m_Commands = commands;
            m_OnEnd = onEnd;
        }

        internal void Start()
        {
            foreach (AbstractGuideCommand command in m_Commands)
            {
                if (finished)
                {
                    return;
                }
                command.Start(this);
            }
        }

        internal void Finish()
        {
            if (finished)
            {
                return;
            }
            finished = true;
            m_Commands.ForEach(c => c.Finish(false));
            if (m_OnEnd != null)
            {
                m_OnEnd();
            }
        }
    }

    public class GuideMgr : TMonoSingleton<GuideMgr>
    {
        class ItemConf
        {
            public string name;
            public List<string> param;
        }

        class GuideConf
        {
            public int id;
            public List<ItemConf> triggers;
            public List<List<ItemConf>> steps;
        }

        class Guide
        {
            public GuideConf conf;
            public List<ITrigger> triggers;
        }

        readonly Dictionary<string, Type> m_Types = new Dictionary<string, Type>();
        readonly List<Guide> m_Waiting = new List<Guide>();
        Guide m_Running;
        bool m_Tracking;

        public void RegisterGuideTrigger(Type type)
        {
            m_Types[type.Name] = type;
        }

        public void RegisterGuideCommand(Type type)
        {
            m_Types[type.Name] = type;
        }

        public void StartGuideTrack()
        {
            foreach (GuideConf conf in TableLoader.Load<List<GuideConf>>("guide"))
            {
                if (PlayerPrefs.GetInt("guide_" + conf.id, 0) != 1)
                {
                    m_Waiting.Add(new Guide { conf = conf, triggers = conf.triggers.ConvertAll(c => (ITrigger)Create(c)) });
                }
            }
            m_Waiting.ForEach(g => g.triggers.ForEach(t => t.Start(OnTrigger)));
            m_Tracking = true;
            Check();
        }

        void OnTrigger(bool ready, ITrigger trigger)
        {
            if (m_Tracking)
            {
                Check();
            }
        }

        /// <summary>
        /// Asks isReady, since a trigger may never call back; the first guide in file order whose
        /// triggers are all ready runs.
        /// </summary>
        void Check()
        {
            if (m_Running != null)
            {
                return;
            }
            Guide guide = m_Waiting.Find(g => g.triggers.TrueForAll(t => t.isReady));
            if (guide == null)
            {
                return;
            }
            m_Waiting.Remove(guide);
            guide.triggers.ForEach(t => t.Stop());
            m_Running = guide;
            RunStep(guide, 0);
        }

        void RunStep(Guide guide, int index)
        {
            if (index >= guide.conf.steps.Count)
            {
                PlayerPrefs.SetInt("guide_" + guide.conf.id, 1);
                PlayerPrefs.Save();
                m_Running = null;
                Check();
                return;
            }
            List<AbstractGuideCommand> commands = guide.conf.steps[index].ConvertAll(c => (AbstractGuideCommand)Create(c));
            new GuideStep(commands, () => RunStep(guide, index + 1)).Start();
        }

        /// <summary>
        /// Params are strings; "node:Panel/a/b" becomes a node finder.
        /// </summary>
        object Create(ItemConf conf)
        {
            object item = Activator.CreateInstance(m_Types[conf.name]);
            object[] param = conf.param.ConvertAll(p => p.StartsWith("node:") ? new UINodeFinder(p.Substring(5)) : (object)p).ToArray();
            if (item is ITrigger)
            {
                ((ITrigger)item).SetParam(param);
            }
            else
            {
                ((AbstractGuideCommand)item).SetParam(param);
            }
            return item;
        }
    }
}
