/*
 * Offers an experience reward that the player can collect as is or, after a rewarded ad, doubled.
 * The amount is fixed when the panel opens, and both collect paths pay from that stored value
 * before closing.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class RewardPanel : AbstractPanel
    {
        [SerializeField]
        private Button m_BtnCollectDouble;
        [SerializeField]
        private Button m_BtnCollect;
        [SerializeField]
        private Text m_TxtReward;

        private BigInteger m_RewardEnergy;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnCollect.onClick.AddListener(CollectReward);
            m_BtnCollectDouble.onClick.AddListener(CollectDouble);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            if (args != null)
            {
                // The amount is the gameplay bonus reward times 20 times the first argument, which
                // must be a boxed int; a bonus of 50 with argument 3 gives 3000.
                m_RewardEnergy = TMonoSingleton<GameplayMgr>.S.GetBonusReward()*20*(int)args[0];
                m_TxtReward.text = StringHelper.FormatBigMoney(m_RewardEnergy);

                // The double button stays visible but is disabled whenever the ad readiness check
                // fails.
                if (!UnityExtensions.CheckAdReady("Reward0", "ShopReward"))
                {
                    m_BtnCollectDouble.interactable = false;
                }
                else
                {
                    m_BtnCollectDouble.interactable = true;
                }
            }
        }

        protected override void BeforDestroy()
        {
            base.BeforDestroy();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void CollectDouble()
        {
            UnityExtensions.ClickRewardBonus("Bonus", OnShowAdCallBack);
        }

        void OnShowAdCallBack(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
			// Only an ad that was both shown and rewarded pays double; otherwise the panel stays
			// open.
			if (isShowSuccess && isRewardSuccess) {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString(ConstType.SOUND_ENERGY_GET));
                PlayerInfoMgr.AddExps(m_RewardEnergy * 2);
                CloseSelfPanel ();
			}
        }
        private void CollectReward()
        {
            TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString(ConstType.SOUND_ENERGY_GET));
            PlayerInfoMgr.AddExps(m_RewardEnergy);
            CloseSelfPanel();
        }
    }
}
