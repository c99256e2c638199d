/*
 * Runs the main screen, which shows the capacity level and energy over capacity, and has a button
 * that makes every ball jump and one that opens settings. OnUIInit wires the buttons and the coin
 * and capacity events once. OnOpen then sizes the virtual list to the handler count and draws the
 * energy line. Cells bind lazily: OnCellRenderer gives each UpgradeItem the handler at its index.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// The main screen: energy, the jump and settings buttons, and the upgrade list.
    /// </summary>
    public class GamingPanel : AbstractPanel
    {
        [SerializeField]
        private Text m_TxtExps;
        [SerializeField]
        private Button m_BtnJump;
        [SerializeField]
        private Button m_BtnSetting;
        [SerializeField]
        private GameObject m_GuideBtn;
        [SerializeField]
        private Image m_SkillEffect;
        [SerializeField]
        private IUListView m_ListView;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnJump.onClick.AddListener(() => TSingleton<GardenMgr>.S.ClickJump());
            m_BtnSetting.onClick.AddListener(() => TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SettingPanel));
            m_ListView.SetCellRenderer(OnCellRenderer);
            m_GuideBtn.SetActive(false);
            m_SkillEffect.gameObject.SetActive(false);
            // Both events share one handler, and their arguments are ignored because the text is
            // rebuilt from GameData each time.
            RegisterEvent(EventID.OnCoinsAdd, OnExpsChange);
            RegisterEvent(EventID.OnCapacityAdd, OnExpsChange);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            m_ListView.SetDataCount(TSingleton<UpgradeHandlerMgr>.S.handlers.Count);
            // Called directly with key 0, so the text is right on open before any event arrives.
            OnExpsChange(0);
        }

        private void OnCellRenderer(Transform root, int index)
        {
            root.GetComponent<UpgradeItem>().SetUpgradeHandler(this, TSingleton<UpgradeHandlerMgr>.S.handlers[index], index);
        }

        private void OnExpsChange(int key, params object[] param)
        {
            GameData data = DataClassHandler<GameData>.data;
            m_TxtExps.text = string.Format("Lv.{0} {1}/{2}", data.GetCapLevel, StringHelper.FormatBigMoney(data.GetExps()), StringHelper.FormatBigMoney(data.GetCapacity()));
        }

        /// <summary>
        /// Plays the reveal of a newly won skill, then calls onFinish.
        /// </summary>
        public void ShowSkillEffect(SkillType type, Action onFinish)
        {
            // The sprite name comes from the enum name, e.g. SkillType.SpeedUp gives
            // "skill_SpeedUp".
            m_SkillEffect.sprite = FindSprite("skill_" + type);
            m_SkillEffect.gameObject.SetActive(true);
            m_SkillEffect.transform.localScale = Vector3.zero;
            // The image grows from zero to full size over one second, and onFinish runs only when
            // it completes, so it must not be null.
            m_SkillEffect.transform.DOScale(1, 1f).OnComplete(() =>
            {
                m_SkillEffect.gameObject.SetActive(false);
                onFinish();
            });
        }

        public void ShowGuideBtn()
        {
            m_GuideBtn.SetActive(true);
        }

        public void HideGuideBtn()
        {
            m_GuideBtn.SetActive(false);
        }
    }
}
