/*
 * Defines the guide step commands that GuideModule registers with GuideMgr. Each command takes its
 * settings through SetParam as an object array and does its work in OnStart. It ends the step by
 * calling FinishStep, either at once, after a timer, or from a UI or event callback. OnFinish
 * undoes what OnStart hooked up, such as listeners, the pooled hand object or the guide button.
 * When a finder returns no node, OnStart returns without finishing, so that step stays open.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// 延迟结束新手指引
    /// </summary>
    public class FinishStepDelayCommand : AbstractGuideCommand
    {
        private float m_DelayTime;

        public FinishStepDelayCommand()
        {

        }

        /// <summary>
        /// Parses pv[0] as text, so "1.5" gives 1.5. With an empty array the warning is logged and
        /// m_DelayTime keeps 0.
        /// </summary>
        public override void SetParam(object[] pv)
        {
            if (pv.Length == 0)
            {
                Log.w("PlayAudioCommand Init With Invalid Param.");
                return;
            }

            m_DelayTime = float.Parse(pv[0].ToString());
        }

        protected override void OnStart()
        {
            // When the timer fires, GuideTipsPanel is closed first and the step is finished after
            // it.
            TMonoSingleton<Timer>.S.Post2Really((a) =>
            {
                TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.GuideTipsPanel);
                FinishStep();
            }, m_DelayTime, 1);
        }

        protected override void OnFinish(bool forceClean) { }
    }

    public class ResetLongBtnCommand : AbstractGuideCommand
    {
        IUINodeFinder m_Finder;
        public ResetLongBtnCommand()
        {

        }

        public override void SetParam(object[] pv)
        {
            m_Finder = pv[0] as IUINodeFinder;
        }

        protected override void OnStart()
        {
            // The node must be a RectTransform. Any other node, or a missing one, gives null and
            // leaves the step unfinished.
            RectTransform node = m_Finder.FindNode(false) as RectTransform;
            if (node == null)
            {
                return;
            }

            // The node is expected to carry an UpgradeItem, whose timer is reset before the step
            // ends.
            node.transform.GetComponent<UpgradeItem>().ResetTime();

            FinishStep();
        }

        protected override void OnFinish(bool forceClean)
        {
            
        }
    }

    /// <summary>
    /// 显示点击点击标识
    /// </summary>
    public class ShowGuideCommand : AbstractGuideCommand
    {
        public ShowGuideCommand()
        {

        }

        public override void SetParam(object[] pv)
        {

        }

        protected override void OnStart()
        {
            (TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) as GamingPanel).ShowGuideBtn();
            TSingleton<EventSystem>.S.Register(EventID.ClickJump, OnEventListener);
        }

        protected override void OnFinish(bool forceClean)
        {
            // Unregistering here keeps a later ClickJump from calling FinishStep for a step that
            // is already over.
            TSingleton<EventSystem>.S.UnRegister(EventID.ClickJump, OnEventListener);
            (TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) as GamingPanel).HideGuideBtn();
        }

        private void OnEventListener(int key, params object[] args)
        {
            FinishStep();
            (TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) as GamingPanel).HideGuideBtn();
        }
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    public class ShowTipsCommand : AbstractGuideCommand
    {
        private string m_TipsKey;
        private bool m_FinishStep;
        private Vector3 m_Offset;

        public ShowTipsCommand()
        {

        }

        /// <summary>
        /// pv[0] is the language key. pv[1] is text for String2Bool and decides whether closing the
        /// panel ends the step. pv[2] is an offset string for String2Vector3. Missing optional
        /// entries leave m_FinishStep false and m_Offset at Vector3.zero.
        /// </summary>
        public override void SetParam(object[] pv)
        {
            if (pv.Length == 0)
            {
                Log.w("PlayAudioCommand Init With Invalid Param.");
                return;
            }

            m_TipsKey = (string)pv[0];
            if (pv.Length > 1)
            {
                m_FinishStep = Helper.String2Bool((string)pv[1]);
            }
            if (pv.Length > 2)
            {
                m_Offset = Helper.String2Vector3((string)pv[2]);
            }
        }

        protected override void OnStart()
        {
            System.Action callBack = OnTipsPanelClose;
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.GuideTipsPanel, null, TDLanguageTable.Get(m_TipsKey), callBack, m_Offset);
        }

        protected void OnTipsPanelClose()
        {
            // With m_FinishStep false, closing the panel does nothing here, and another command
            // must end the step.
            if(m_FinishStep)
            {
                FinishStep();
            }
        }
    }

    public class StopJumpCommand : AbstractGuideCommand
    {
        private bool m_IsStop;

        public StopJumpCommand()
        {

        }

        /// <summary>
        /// An empty array logs a warning and leaves m_IsStop false, so OnStart then calls
        /// StopJump(false) and finishes at once.
        /// </summary>
        public override void SetParam(object[] pv)
        {
            if (pv.Length == 0)
            {
                Log.w("PlayAudioCommand Init With Invalid Param.");
                return;
            }

            m_IsStop = Helper.String2Bool((string)pv[0]);
        }

        protected override void OnStart()
        {
            // With true, jumping is stopped and the step stays open until something else ends it.
            // With false, StopJump is passed false and the step ends immediately.
            TSingleton<GardenMgr>.S.StopJump(m_IsStop);
            if (!m_IsStop)
            {
                FinishStep();
            }
        }

        protected override void OnFinish(bool forceClean)
        {
            if (!m_IsStop)
            {
                FinishStep();
            }
        }
    }

    public class ToggleCommand : AbstractGuideCommand
    {
        IUINodeFinder m_Finder;
        Toggle m_TargetToggle;
        public ToggleCommand()
        {

        }

        public override void SetParam(object[] param)
        {
            m_Finder = param[0] as IUINodeFinder;
        }

        protected override void OnStart()
        {
            Transform node = m_Finder.FindNode(false);
            if (node == null)
            {
                return;
            }

            // A node without a Toggle leaves no listener attached and the step unfinished.
            m_TargetToggle = node.GetComponent<Toggle>();
            if (m_TargetToggle == null)
            {
                return;
            }

            m_TargetToggle.onValueChanged.AddListener(OnClickTargetToggle);
        }

        protected override void OnFinish(bool forceClean)
        {
            if (m_TargetToggle != null)
            {
                // Clearing the field lets a second OnFinish skip the removal. The same holds for
                // an OnFinish that follows after the toggle has already finished the step.
                m_TargetToggle.onValueChanged.RemoveListener(OnClickTargetToggle);
                m_TargetToggle = null;
            }
        }

        protected void OnClickTargetToggle(bool isOn)
        {
            // Only switching the toggle on counts, and turning it off leaves the step running. The
            // listener is removed and the field cleared before FinishStep, so OnFinish finds
            // nothing left to remove.
            if(isOn)
            {
                m_TargetToggle.onValueChanged.RemoveListener(OnClickTargetToggle);
                m_TargetToggle = null;
                FinishStep();
            }
        }
    }

    /// <summary>
    /// Puts a hand on the node and ends the step when its button is clicked.
    /// </summary>
    public class MilkGuideHandCommand : AbstractGuideCommand
    {
        IUINodeFinder m_Finder;
        Button m_TargetButton;
        GameObject m_Hand;

        public override void SetParam(object[] pv)
        {
            m_Finder = pv[0] as IUINodeFinder;
        }

        protected override void OnStart()
        {
            // Like ToggleCommand, a missing node leaves the step to the other commands.
            Transform node = m_Finder.FindNode(false);
            if (node == null)
            {
                return;
            }
            // The hand comes from the GameObject pool. It is parented to the node with
            // worldPositionStays false, so it keeps its local position, rotation and scale under
            // the node.
            m_Hand = GameObjectPoolMgr.S.Allocate("GuideHand");
            m_Hand.transform.SetParent(node, false);
            m_TargetButton = node.GetComponent<Button>();
            m_TargetButton.onClick.AddListener(OnClickTarget);
        }

        protected override void OnFinish(bool forceClean)
        {
            if (m_TargetButton != null)
            {
                m_TargetButton.onClick.RemoveListener(OnClickTarget);
                m_TargetButton = null;
            }
            if (m_Hand != null)
            {
                // The hand goes back to the pool only here. Clicking the button finishes the step
                // but does not recycle the hand itself.
                GameObjectPoolMgr.S.Recycle(m_Hand);
                m_Hand = null;
            }
        }

        void OnClickTarget()
        {
            FinishStep();
        }
    }

}
