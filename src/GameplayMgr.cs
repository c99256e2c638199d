using System;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// The game's start: loads the data, wakes the modules, builds the garden and the upgrade
    /// list and starts the guide; then once a second counts play time, ticks the boosts and saves.
    /// </summary>
    public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
        private float m_SecondTime;

        private void Start()
        {
            GameData data = DataClassHandler<GameData>.data;
            new CommonResModule().AwakeCom();
            GuideModule guideModule = new GuideModule();
            guideModule.AwakeCom();
            TSingleton<GardenMgr>.S.InitGarden();
            TSingleton<UpgradeHandlerMgr>.S.InitHandlers();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GamingPanel);
            guideModule.StartGuide();
        }

        private void Update()
        {
            m_SecondTime += Time.deltaTime;
            if (m_SecondTime < 0.999f)
            {
                return;
            }
            m_SecondTime = 0;
            DataClassHandler<GameData>.data.AddTotalTime();
            TSingleton<GardenMgr>.S.UpdateTime();
            DataClassHandler<GameData>.Save();
            GameData.LastPlayTimeString = DateTime.Now.Ticks.ToString();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// upMoney of the capacity row at the current rate.
        /// </summary>
        public BigInteger GetBonusReward()
        {
            return new BigInteger(TDCapacityupgradeTable.GetData(DataClassHandler<GameData>.data.GetRate).upMoney);
        }
    }
}
