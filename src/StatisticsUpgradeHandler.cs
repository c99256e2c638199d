/*
 * Opens the statistics panel from its upgrade item. After the base click handling, it plays the UI
 * click sound, opens StatisticsPanel and sends a ClickStatistic analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Qarth;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class StatisticsUpgradeHandler : UpgradeHandler
    {
		public StatisticsUpgradeHandler()
		{

		}

        public override void OnUpgradeClick(int index)
        {
            base.OnUpgradeClick(index);

            TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString<ConstType>(ConstType.SOUND_UI_CLICK));
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.StatisticsPanel);

            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ClickStatistic", "1");
        }
    }
}
