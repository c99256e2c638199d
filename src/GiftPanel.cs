/*
 * Shows a gift offer in one of two modes, chosen by the first open argument: a free energy reward
 * computed from the capacity-upgrade table, or an ad-gated boost that raises the level of every
 * pipe. The energy amount is computed when the panel opens and stored in m_RewardEnergy, so the
 * collect button pays exactly the amount that was displayed. The upgrade path runs only after the
 * ad callback reports an ad that was both shown and rewarded.
 */
using System;
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GiftPanel : AbstractPanel
    {
        [SerializeField]
        private GameObject m_EnergyGet;
        [SerializeField]
        private Text m_Energy;
        [SerializeField]
        private GameObject m_LevelUpGet;

        [SerializeField]
        private Button m_BtnEnergy;
        [SerializeField]
        private Button m_BtnLevelUp;
        [SerializeField]
        private Button m_BtnClose;

        /// <summary>
        /// Amount shown on open and later paid by OnGetEnergy; it is set only in the GetEnergy
        /// branch of OnPanelOpen.
        /// </summary>
        private BigInteger m_RewardEnergy;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnEnergy.onClick.AddListener(OnGetEnergy);
            m_BtnLevelUp.onClick.AddListener(OnLevelUp);
            m_BtnClose.onClick.AddListener(()=>
            {
                CloseSelfPanel();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            if (args != null)
            {
                GiftType type = (GiftType)args[0];
                // With one pipe or none, the upgrade offer is replaced by the energy offer
                // whatever type was requested.
                if (DataClassHandler<GameData>.data.gardenData.pipeDataList.Count <= 1)
                {
                    type = GiftType.GetEnergy;
                }
                switch (type)
                {
                    case GiftType.GetEnergy:
                        TDCapacityupgrade capacity = TDCapacityupgradeTable.GetData(DataClassHandler<GameData>.data.GetRate);
                        // The reward is upMoney times capLevel times 3, formatted with no decimals
                        // and then parsed into a BigInteger; for example, upMoney "2" and capLevel
                        // 4 give 24.
                        m_RewardEnergy = new BigInteger(((Helper.String2Double(capacity.upMoney) * DataClassHandler<GameData>.data.capLevel) * 3).ToString("#0"));
                        m_Energy.text = StringHelper.FormatBigMoney(m_RewardEnergy);
                        m_EnergyGet.SetActive(true);
                        m_LevelUpGet.SetActive(false);
                        break;
                    case GiftType.UpgradeAll:
                        m_EnergyGet.SetActive(false);
                        m_LevelUpGet.SetActive(true);
                        break;
                }
            }
        }

        private void OnGetEnergy()
        {
            TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString(ConstType.SOUND_ENERGY_GET));
            DataClassHandler<GameData>.data.AddMoneyOwn(m_RewardEnergy);
            CloseSelfPanel();
        }
        private void OnLevelUp()
        {
            UnityExtensions.ClickRewardBonus("UpgradeAll", OnShowAdCallBack);

        }

        void OnShowAdCallBack(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            // If the ad was not shown or not rewarded, the panel stays open with both buttons
            // still available.
            if (isShowSuccess && isRewardSuccess)
            {
                UpgradeAll();
                CloseSelfPanel();
            }
        }

        private void UpgradeAll()
        {
            for (int i = 0; i < DataClassHandler<GameData>.data.gardenData.pipeDataList.Count; i++)
            {
                // Each pipe in the saved list gains 5 levels, looked up by its id.
                GardenMgr.S.AddLevel(DataClassHandler<GameData>.data.gardenData.pipeDataList[i].id, 5);
            }
        }

    }

}
