/*
 * Rating prompt panel. Opening it stores -1 under a PlayerPrefs key and saves at once; the rate
 * button opens the store page and then closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class RatePanel : AbstractPanel
	{
		[SerializeField] private Button m_CloseBtn;
		[SerializeField] private Button m_RateBtn;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_CloseBtn.onClick.AddListener(() =>{ CloseSelfPanel();});
			m_RateBtn.onClick.AddListener(OnClickRate);
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			PlayerPrefs.SetFloat("record_rate_1202", -1);
			PlayerPrefs.Save();
		}

		void OnClickRate()
		{
			SocialMgr.S.OpenMarketRatePage();
			CloseSelfPanel();
		}
	}
}
