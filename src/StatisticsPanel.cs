/*
 * Statistics panel that shows total energy, total bounces and total time from PlayerInfoMgr, plus
 * a list with one BallItem per saved pipe entry. StatisticsUpdate events refresh the totals, and
 * each row refreshes itself.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class StatisticsPanel : AbstractPanel
	{
		[SerializeField] private Text m_TxtTotalEnergy;
		[SerializeField] private Text m_TxtTotalBounce;
		[SerializeField] private Text m_TxtTime;

		[SerializeField] private IUListView m_ListView;
		[SerializeField] private Button m_btnClose;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_btnClose.onClick.AddListener(OnClose);
			m_ListView.SetCellRenderer(OnCellRenderer);
			this.RegisterEvent<EventID>(EventID.StatisticsUpdate, OnStatisticsInfoUpdate);
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			UpdateUI();
			// Setting the count makes the list call OnCellRenderer for its rows, passing each row
			// index into BallItem.SetBallData.
			m_ListView.SetDataCount(DataClassHandler<GameData>.data.gardenData.pipeDataList.Count);
		}

		protected override void OnClose()
		{
			base.OnClose();
			// The close button is routed here too, so both paths end in CloseSelfPanel.
			CloseSelfPanel();
		}

		private void OnCellRenderer(Transform root, int index)
		{
			root.GetComponent<BallItem>().SetBallData(this, index);
			root.name = "ball" + index;
		}

		private void OnStatisticsInfoUpdate(int key, params object[] para)
		{
			UpdateUI();
		}

		private void UpdateUI()
		{
			m_TxtTotalEnergy.text =StringHelper.FormatBigMoney(PlayerInfoMgr.GetTotalEnergy());
			m_TxtTotalBounce.text = PlayerInfoMgr.GetTotalBounces().ToString();
			m_TxtTime.text = PlayerInfoMgr.GetTotalTime();
		}
	}
}
