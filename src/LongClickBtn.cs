using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// A button that, held past 0.5 s, raises onLonClick every 0.1 s until released.
    /// </summary>
    public class LongClickBtn : Button
    {
        public UnityEvent onLonClick = new UnityEvent();
        private bool m_IsDown;
        private float m_HoldTime;
        private float m_RepeatTime;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            m_IsDown = IsPressable();
            m_HoldTime = 0;
            m_RepeatTime = 0;
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            m_IsDown = false;
            base.OnPointerUp(eventData);
        }

        /// <summary>
        /// Clears the hold, so a press held on does not go on repeating.
        /// </summary>
        public void resetTime()
        {
            m_IsDown = false;
            m_HoldTime = 0;
        }

        private void Update()
        {
            if (!m_IsDown)
            {
                return;
            }
            m_HoldTime += Time.deltaTime;
            if (m_HoldTime < 0.5f)
            {
                return;
            }
            m_RepeatTime -= Time.deltaTime;
            if (m_RepeatTime <= 0)
            {
                m_RepeatTime += 0.1f;
                onLonClick.Invoke();
            }
        }
    }
}
