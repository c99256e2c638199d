/*
 * Displays short floating text messages that rise and fade, drawing label objects from a pool
 * created on init. A message that arrives less than 0.1 seconds after the last shown one is
 * stacked, and Update releases the stacked messages one per interval, latest first, because the
 * buffer is a stack. m_AnimItemCount tracks the labels that are still animating, and the panel
 * closes itself once the stack is empty and no label is animating.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Qarth;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PopMsgPanel : AbstractPanel
    {
        [SerializeField]
        private GameObject m_Prefab;
        [SerializeField]
        private Transform m_Root;

        private Vector3 m_StartPos;

        private Stack<PopMsg> m_MsgList;
        private GameObjectPool m_GameObjectPool;
        private float m_AnimTime = 0.5f;
        private float m_SendOffsetTime = 0.1f;
        private float m_LastSendTime;
        private Color m_InitColor;
        private Vector3 m_InitScale;
        private int m_AnimItemCount;
        /// <summary>
        /// Set by OnOpen and OnClose; Update does nothing while this is false, so stacked messages
        /// wait until the panel is open.
        /// </summary>
        private bool m_IsOpen;

        public override int sortIndex
        {
            get
            {
                return 20000001;
            }
        }

        protected override void OnUIInit()
        {
            m_MsgList = new Stack<PopMsg>();
            m_GameObjectPool = GameObjectPoolMgr.S.CreatePool("PopMsgPool", m_Prefab, -1, 5, UIPoolStrategy.S);
            m_Prefab.SetActive(false);
            // Captured once so that each allocation can reset scale and colour, because a recycled
            // label ends its last use fully transparent.
            m_InitScale = m_Prefab.transform.localScale;
            Text text = m_Prefab.GetComponent<Text>();
            m_InitColor = text.color;
        }

        protected override void OnOpen()
        {
            m_IsOpen = true;
        }

        protected override void OnClose()
        {
            m_IsOpen = false;
        }

        protected override void BeforDestroy()
        {
            if (m_GameObjectPool!=null)
            {
                m_GameObjectPool.RemoveAllObject(true,false);
                m_GameObjectPool = null;
            }
        }

        public void PlayFloatMessage(string msg,Vector3 from)
        {
            if (MonoSingleton.isApplicationQuit)
            {
                return;
            }
            FloatMsg floatMsg = new FloatMsg
            {
                message = msg
            };

            if (CheckIsShowAble() == false)
            {
                m_MsgList.Push(new PopMsg { position = from, msg = floatMsg });
            }
            else
            {
                ShowMsg(floatMsg,from);
            }
        }

        private bool CheckIsShowAble()
        {
            //是否能显示FloatMsg.
            if (Time.realtimeSinceStartup - m_LastSendTime > m_SendOffsetTime)
            {
                return true;
            }
            return false;
        }

        private void ShowMsg(FloatMsg msgVo, Vector3 pos)
        {
            //发送FloatMessage
            GameObject obj = m_GameObjectPool.Allocate();

            // If the pool returns nothing, the message is dropped and m_LastSendTime stays
            // unchanged.
            if (obj)
            {
                m_AnimItemCount++;
                FloatMessageItem item = obj.GetComponent<FloatMessageItem>();
                item.SetFloatMsg(msgVo);
                obj.transform.SetParent(m_Root,true);
                obj.transform.localPosition = pos;
                obj.transform.localScale = m_InitScale;
                Text text = obj.GetComponent<Text>();
                text.color = m_InitColor;
                text.DOColor(new Color(m_InitColor.r, m_InitColor.g, m_InitColor.b,0), m_AnimTime);
                obj.transform.DOScale(1, m_AnimTime);
                // The label rises 100 local units over 0.5 s, for example from y 200 to 300, while
                // fading to zero alpha; on completion it goes back to the pool and the count
                // drops.
                obj.transform.DOLocalMoveY(pos.y + 100, m_AnimTime).SetEase(Ease.OutSine).OnComplete(
                    () =>
                    {
                        m_GameObjectPool.Recycle(obj);
                        m_AnimItemCount--; 
                    }
                    );

                m_LastSendTime = Time.realtimeSinceStartup;
            }
        }

        private void Update()
        {
            if (!m_IsOpen)
            {
                return;
            }
            if (m_MsgList.Count != 0)
            {
                if (CheckIsShowAble())
                {
                    PopMsg msg = m_MsgList.Pop();
                    ShowMsg(msg.msg, msg.position);
                }
            }
            else if (m_AnimItemCount == 0)
            {
                //如果flight也所有缓存数据都飞完.
                CloseSelfPanel();
            }
        }

        public class PopMsg
        {
            public Vector3 position;
            public FloatMsg msg;
        }
    }
}
