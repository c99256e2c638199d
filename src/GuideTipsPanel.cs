/*
 * Shows one guide tip whose text, close callback and offset come from the open arguments. The
 * callback runs whenever the panel closes, by its button or otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// A guide tip: args are the text, the callback called on close, and the screen offset.
    /// </summary>
    public class GuideTipsPanel : AbstractPanel
    {
        [SerializeField]
        private Text m_TxtTips;
        [SerializeField]
        private Button m_BtnClose;
        private Action m_CloseCallBack;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // A first argument that is not a string leaves the text null.
            m_TxtTips.text = args[0] as string;
            m_CloseCallBack = args.Length > 1 ? args[1] as Action : null;
            // args[2] must be a boxed Vector3 or the cast throws. Without it, the text sits at
            // local zero.
            m_TxtTips.transform.localPosition = args.Length > 2 ? (Vector3)args[2] : Vector3.zero;
        }

        protected override void OnClose()
        {
            base.OnClose();
            if (m_CloseCallBack != null)
            {
                m_CloseCallBack();
            }
        }
    }
}
