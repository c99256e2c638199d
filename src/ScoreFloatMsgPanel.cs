/*
 * Shows a single text label, optionally slides it to a given world Y before closing, and restores
 * the label on close.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Qarth;

namespace SydaTia.Game
{
    public class ScoreFloatMsgPanel : AbstractPanel
    {
        [SerializeField]
        private Text m_FloatMsgLabel;
        [SerializeField]
        private Vector2 m_OriginPosition;

        protected override void OnPanelOpen(params object[] args)
        {
            m_FloatMsgLabel.text = args[0] as string;

            // The second argument must be a boxed float; without it, the label stays where it is
            // and the panel does not close itself.
            if (args.Length > 1)
            {
                DOTween.Sequence().Append(
                    m_FloatMsgLabel.rectTransform.DOMoveY((float)args[1], 0.3f)).OnComplete(() =>
                    {
                        CloseSelfPanel();
                    });
            }
        }

        protected override void OnClose()
        {
            m_FloatMsgLabel.transform.position = m_OriginPosition;
            m_FloatMsgLabel.text = string.Empty;
        }
    }
}
