/*
 * Drives one row of an upgrade list. SetUpgradeHandler binds the row to a handler, a panel and a
 * ButtonUpdater chosen from the handler's item config, and UpdateUI passes the row and handler to
 * that updater. The public setters below set the row's buttons, texts, icons and fill bar. While
 * the row is enabled, it redraws on coin, preview, time and pipe events. Clicks on either confirm
 * button go to the handler's OnUpgradeClick and then redraw the row.
 */
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class UpgradeItem : UListItemView
    {
        [SerializeField]
        private Button m_BtnConfirm = default;
        [SerializeField]
        private LongClickBtn m_BtnLongConfirm = default;
        [SerializeField]
        private Text m_Time = default;
        [SerializeField]
        private Text m_BtnTxt = default;
        [SerializeField]
        private Image m_IconImg = default;
        [SerializeField]
        private Text m_TxtCost = default;
        [SerializeField]
        private Text m_TxtLv = default;
        [SerializeField]
        private Image m_ImgAd = default;
        [SerializeField]
        private Image m_ImgUpgrade = default;
        [SerializeField]
        private Image m_ImgBtnFill = default;
        [SerializeField]
        private Image m_ImgBtnDown = default;
        [SerializeField]
        private Image m_ImgFree = default;
        [SerializeField]
        private Image m_BtnDisable = default;

        [SerializeField]
        private Image m_Icon = default;
        [SerializeField]
        private Image m_QuesMark = default;
        private RectTransform m_TxtRectTrans;
        private RectTransform m_CostRectTrans;
        /// <summary>
        /// Stays -1 until SetUpgradeHandler stores the row index. UpdateLevel also uses it to index
        /// pipeDataList, so the row must be bound before UpdateLevel is called.
        /// </summary>
        private int m_ItemId = -1;
        public int ItemId => m_ItemId;
        /// <summary>
        /// Holds the running fill tween so UpdateFillImg can kill it before starting another; only
        /// one tween drives fillAmount at a time.
        /// </summary>
        private Tweener m_BtnFillTween;
        protected ButtonUpdater m_Updater;
        protected UpgradeHandler m_Handler;
        /// <summary>
        /// Used for every sprite lookup in SetIcon, SetIconDown and SetBtnStatus, so those calls
        /// need SetUpgradeHandler to have run first.
        /// </summary>
        private AbstractPage m_Panel;

        /// <summary>
        /// The icon is replaced only when the config names one; otherwise the row keeps its current
        /// sprite. The fill bar is hidden and zeroed so a reused row shows no progress from its
        /// previous entry. The updater is fetched before UpdateUI, which does nothing if it is
        /// null.
        /// </summary>
        public void SetUpgradeHandler(AbstractPanel panel, UpgradeHandler handler, int index)
        {
            m_ItemId = index;
            m_Handler = handler;
            m_Panel = panel;
            m_BtnFillTween = null;
            m_Updater = ButtonUpdater.GetUpdater(handler.itemConf.buttonUpdater);
            if (!string.IsNullOrEmpty(handler.itemConf.icon))
            {
                m_IconImg.sprite = panel.FindSprite(handler.itemConf.icon, true);
            }
            m_ImgBtnFill.gameObject.SetActive(false);
            m_ImgBtnFill.fillAmount = 0;
            UpdateUI();
        }

        public void SetIcon(string icon)
        {
            m_IconImg.sprite = m_Panel.FindSprite(icon, true);
            // SetIcon hides the pressed-state image, and SetIconDown shows it with its own sprite.
            m_ImgBtnDown.enabled = false;
        }
        public void SetIconDown(string icon)
        {
            m_ImgBtnDown.enabled = true;
            m_ImgBtnDown.sprite = m_Panel.FindSprite(icon, true);
        }
        protected void UpdateUI()
        {
            // With no updater nothing draws the row; OnClickConfirm uses the same guard, so clicks
            // never reach the handler.
            if (m_Updater == null)
            {
                return;
            }
            m_Updater.UpdateButtonUI(this, m_Handler);
        }

        protected virtual void OnEnable()
        {
            // SetBtnStatus uses m_TxtRectTrans, so it must not run before this object has been
            // enabled once.
            m_TxtRectTrans = m_BtnTxt.GetComponent<RectTransform>();
            m_CostRectTrans = m_TxtCost.GetComponent<RectTransform>();
            // All four events share one redraw handler. Each is unregistered in OnDisable, so a
            // disabled row does not redraw.
            TSingleton<EventSystem>.S.Register(EventID.OnCoinsAdd, OnOutSideChange);
            TSingleton<EventSystem>.S.Register(EventID.OnUpgradePreview, OnOutSideChange);
            TSingleton<EventSystem>.S.Register(EventID.UpdateTime, OnOutSideChange);
            TSingleton<EventSystem>.S.Register(EventID.PipeUpdate, OnOutSideChange);
            m_BtnConfirm.onClick.AddListener(OnClickConfirm);
            // Both a long-press repeat and a plain click on the long button run the same confirm
            // path as the regular button.
            m_BtnLongConfirm.onLonClick.AddListener(OnClickConfirm);
            m_BtnLongConfirm.onClick.AddListener(OnClickConfirm);
        }
        protected virtual void OnDisable()
        {
            TSingleton<EventSystem>.S.UnRegister(EventID.OnCoinsAdd, OnOutSideChange);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnUpgradePreview, OnOutSideChange);
            TSingleton<EventSystem>.S.UnRegister(EventID.UpdateTime, OnOutSideChange);
            TSingleton<EventSystem>.S.UnRegister(EventID.PipeUpdate, OnOutSideChange);
            // RemoveAllListeners clears every runtime listener on these buttons, not only the ones
            // OnEnable added.
            m_BtnConfirm.onClick.RemoveAllListeners();
            m_BtnLongConfirm.onLonClick.RemoveAllListeners();
            m_BtnLongConfirm.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The event key and parameters are ignored, and any of the four events causes a full
        /// redraw.
        /// </summary>
        private void OnOutSideChange(int key, params object[] param)
        {
            UpdateUI();
        }

        private void OnClickConfirm()
        {
            if (m_Updater == null)
            { 
                return;
            }
            m_Handler.OnUpgradeClick(m_ItemId);
            // The row redraws straight after the handler acts, so cost, level and button state
            // change without waiting for an event.
            UpdateUI();        
        }        
        
        /// <summary>
        /// It first resets the shared state: the regular button shown only when active, the long
        /// button hidden, the disabled overlay shown when inactive, m_Icon and the question mark
        /// hidden, and the icon tinted white. A non-empty icon replaces only the upgrade image's
        /// sprite. Each case then shows its own image.
        /// </summary>
        public void SetBtnStatus(ButtonType btnType, bool active, string btnTxt, string icon = null,bool isUnlock = true)
        {
            m_BtnConfirm.gameObject.SetActive(active);
            m_BtnConfirm.interactable = active;
            m_BtnLongConfirm.gameObject.SetActive(false);
            m_BtnTxt.text = btnTxt;
            m_BtnDisable.gameObject.SetActive(!active);
            m_Icon.enabled = false;
            m_QuesMark.gameObject.SetActive(false);
            m_IconImg.color = Color.white;
            if (!string.IsNullOrEmpty(icon))
            {
                m_ImgUpgrade.sprite = m_Panel.FindSprite(icon, true);
            }
            switch (btnType)
            {
                case ButtonType.Ad:
                    m_BtnTxt.gameObject.SetActive(false);
                    m_ImgAd.gameObject.SetActive(true);
                    m_ImgUpgrade.gameObject.SetActive(false);
                    m_ImgFree.gameObject.SetActive(false);
                    ResetTime();
                    break;
                case ButtonType.Upgrade:
                    // A locked upgrade shows the question mark and tints its icon black.
                    if(!isUnlock)
                    {
                        m_QuesMark.gameObject.SetActive(true);
                        m_IconImg.color = Color.black;
                    }
                    // When inactive, both buttons stay hidden behind the disabled overlay and the
                    // long-press timer is reset. When active, the long-press button replaces the
                    // regular one.
                    if (!active)
                    {
                        m_BtnLongConfirm.resetTime();
                    }
                    else
                    {
                        m_BtnConfirm.gameObject.SetActive(false);
                        m_BtnLongConfirm.gameObject.SetActive(true);
                        m_BtnLongConfirm.interactable = active;
                    }
                    m_ImgAd.gameObject.SetActive(false);
                    m_BtnTxt.gameObject.SetActive(true);
                    m_ImgUpgrade.gameObject.SetActive(true);
                    m_ImgFree.gameObject.SetActive(false);
                    // Upgrade text stretches to the right edge at 0. Capacity, Setting and NoAd
                    // pull it in by 45. Ad and Free leave offsetMax as it was last set.
                    m_TxtRectTrans.offsetMax = new Vector2(0, m_TxtRectTrans.offsetMax.y);
                    break;
                case ButtonType.Capacity:
                    m_ImgAd.gameObject.SetActive(false);
                    m_BtnTxt.gameObject.SetActive(true);
                    m_ImgUpgrade.gameObject.SetActive(false);
                    m_ImgFree.gameObject.SetActive(false);
                    m_TxtRectTrans.offsetMax = new Vector2(-45, m_TxtRectTrans.offsetMax.y);
                    ResetTime();
                    break;
                case ButtonType.Setting:
                    m_ImgAd.gameObject.SetActive(false);
                    m_BtnTxt.gameObject.SetActive(true);
                    m_ImgUpgrade.gameObject.SetActive(false);
                    m_ImgFree.gameObject.SetActive(false);
                    m_TxtRectTrans.offsetMax = new Vector2(-45, m_TxtRectTrans.offsetMax.y);
                    ResetTime();
                    break;
                case ButtonType.Free:
                    m_ImgAd.gameObject.SetActive(false);
                    m_BtnTxt.gameObject.SetActive(true);
                    m_ImgUpgrade.gameObject.SetActive(false);
                    m_ImgFree.gameObject.SetActive(true);
                    ResetTime();
                    break;
                case ButtonType.NoAd:
                    m_ImgAd.gameObject.SetActive(false);
                    m_BtnTxt.gameObject.SetActive(true);
                    m_ImgUpgrade.gameObject.SetActive(false);
                    m_ImgFree.gameObject.SetActive(false);
                    m_TxtRectTrans.offsetMax = new Vector2(-45, m_TxtRectTrans.offsetMax.y);
                    ResetTime();
                    break;

            }
        }
        public void ResetTime()
        {
            // Resets the long-press timer of the long button.
            m_BtnLongConfirm.resetTime();
        }
        public void SetDesTxt(string txtCost, string txtDes)
        {
            m_TxtCost.text = txtCost;
            // The cost goes to m_TxtCost and the description to the level text.
            m_TxtLv.text = txtDes;
            // SetDesTxt and SetBtnStatus both hide m_Icon, so call SetTxtPos after them to show
            // it.
            m_Icon.enabled = false;
        }
        public void SetTxtPos()
        {
            // It must follow SetDesTxt, which hides m_Icon again.
            m_Icon.enabled = true;
        }
        public void UpdateLevel()
        {
            // The bar shows progress within each block of ten levels. Level 23 gives 23 % 10 = 3,
            // so 0.3; level 30 gives 0, an empty bar.
            float fillAmount = (DataClassHandler<GameData>.data.gardenData.pipeDataList[m_ItemId].level % 10) / 10f;
            UpdateFillImg(fillAmount);
        }
        public void UpdateTime(float fillAmount)
        {
            // The caller supplies the fraction directly; the value is not clamped here.
            UpdateFillImg(fillAmount);
        }
        private void UpdateFillImg(float fillAmount)
        {
            // The bar is shown on first use, since binding hid it.
            m_ImgBtnFill.gameObject.SetActive(true);
            if (m_BtnFillTween != null)
            {
                // Kill(false) stops the old tween without snapping it to its end value, so the new
                // tween starts from wherever the bar stopped.
                m_BtnFillTween.Kill(false);
            }
            // It animates from the current fillAmount to the target over 0.2 seconds.
            m_BtnFillTween = DOTween.To(() => m_ImgBtnFill.fillAmount, r => m_ImgBtnFill.fillAmount = r, fillAmount, 0.2f);
        }
    }
}
