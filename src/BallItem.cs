/*
 * Renders one row of the statistics list: an icon from the ball table, plus level, bounce count
 * and total energy from the saved pipe entry at the same index. The row refreshes on every
 * StatisticsUpdate event received while it is enabled.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class BallItem : UListItemView
	{
		[SerializeField] private Image m_Icon;
		[SerializeField] private Text m_Lv;
		[SerializeField] private Text m_Bounce;
		[SerializeField] private Text m_Energy;

		private AbstractPage m_Panel;
		private int m_ItemId;
		private TDBall m_Ball;

		private PipeData m_PipeData;

		public void SetBallData(AbstractPanel panel, int index)
		{
			m_Panel = panel;
			// The same index selects both the ball table row and the pipe entry read in UpdateUI,
			// so the two collections must line up by position.
			m_ItemId = index;
			m_Ball = TDBallTable.GetData(index);

			m_Icon.sprite = panel.FindSprite(m_Ball.icon);

			UpdateUI();
		}

		private void OnEnable()
		{
			TSingleton<EventSystem>.S.Register(EventID.StatisticsUpdate, OnStatisticsInfoUpdate);
		}

		private void OnDisable()
		{
			TSingleton<EventSystem>.S.UnRegister(EventID.StatisticsUpdate, OnStatisticsInfoUpdate);
		}

		private void OnStatisticsInfoUpdate(int key, params object[] para)
		{
			UpdateUI();
		}

		void UpdateUI()
		{
			m_PipeData = DataClassHandler<GameData>.data.gardenData.pipeDataList[m_ItemId];
			m_Lv.text = string.Format("Lv:{0}", m_PipeData.level);
			m_Bounce.text = string.Format("Bounces:{0}", m_PipeData.bounces);
			// The energy total is stored as a string and parsed into a BigInteger before
			// formatting.
			m_Energy.text = StringHelper.FormatBigMoney(new BigInteger(m_PipeData.strTotalEnergy));

		}
	}
}
