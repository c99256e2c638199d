using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Static helpers that open a message panel and play a line of text on it.
    /// </summary>
    public class UIUtils
    {
        /// <summary>
        /// 显示飘字
        /// </summary>
        /// <param name="content"></param>
        public static void ShowFloatingMsg(string content)
        {
			UIMgr.S.OpenPanel<EngineUI>(EngineUI.FloatMessagePanel);
            // The panel is opened first and then fetched by the same id to call PlayFloatMessage;
            // both position arguments are Vector3.zero.
            FloatMessagePanel msgPanel = UIMgr.S.FindPanel<EngineUI>(EngineUI.FloatMessagePanel) as FloatMessagePanel;
            msgPanel.PlayFloatMessage(content, Vector3.zero, Vector3.zero);
        }
        /// <summary>
        /// 显示飘字
        /// </summary>
        /// <param name="content"></param>
        public static void ShowPopMsg(string content, Vector3 startPos)
        {
			UIMgr.S.OpenPanel<UIID>(UIID.PopMsgPanel);
            PopMsgPanel panel = UIMgr.S.FindPanel<UIID>(UIID.PopMsgPanel) as PopMsgPanel;
            // Unlike ShowFloatingMsg, the text starts at the caller's startPos.
            panel.PlayFloatMessage(content, startPos);
        }

    }
}
