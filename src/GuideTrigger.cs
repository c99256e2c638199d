/*
 * Defines the ITrigger conditions that GuideModule registers with GuideMgr. Start stores the
 * listener, and most triggers also subscribe to a game event there. Each time that event fires,
 * the trigger calls the listener with its isReady value and itself. Stop clears the listener and
 * unsubscribes, so each Start should be matched by a Stop. The conditions read the shared GameData
 * through DataClassHandler, such as coins, exps, the pipe list or the won skills.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class BallGuideTrigger : ITrigger
    {
        System.Action<bool, ITrigger> m_Listener;

        public bool isReady
        {
            get
            {
                // Ready only while at least one pipe exists and the first pipe's level is 0. The
                // Count check keeps the index from running on an empty list. The condition is
                // rechecked on each AddNewPipe.
                return DataClassHandler<GameData>.data.gardenData.pipeDataList.Count > 0 && DataClassHandler<GameData>.data.gardenData.pipeDataList[0].level == 0;
            }
        }

        public void SetParam(object[] param)
        {

        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;

            TSingleton<EventSystem>.S.Register(EventID.AddNewPipe, OnEventListener);
        }

        public void Stop()
        {
            m_Listener = null;

            TSingleton<EventSystem>.S.UnRegister(EventID.AddNewPipe, OnEventListener);
        }

        void OnEventListener(int key, params object[] args)
        {
            if (isReady)
            {
                m_Listener(true, this);
            }
            else
            {
                m_Listener(false, this);
            }
        }
    }

    public class BuidGuideTrigger : ITrigger
    {
        System.Action<bool, ITrigger> m_Listener;

        public bool isReady
        {
            get
            {
                // Needs strictly more than 8000 coins, so exactly 8000 reports false.
                return DataClassHandler<GameData>.data.GetCoins() > 8000;
            }
        }

        public void SetParam(object[] param)
        {

        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;

            TSingleton<EventSystem>.S.Register(EventID.BuildGuide, OnEventListener);
        }

        public void Stop()
        {
            m_Listener = null;

            TSingleton<EventSystem>.S.UnRegister(EventID.BuildGuide, OnEventListener);
        }

        void OnEventListener(int key, params object[] args)
        {
            if (isReady)
            {
                m_Listener(true, this);
            }
            else
            {
                m_Listener(false, this);
            }
        }
    }

    public class CapacityTrigger : ITrigger
    {
        System.Action<bool, ITrigger> m_Listener;
        int m_Rate;

        public bool isReady
        {
            get
            {
                // Always false, so every OnCoinsAdd reports not ready to the listener.
                return false;
            }
        }

        public void SetParam(object[] param)
        {
            // A null array sets m_Rate to 1 and an empty one leaves it at 0. {"3"} sets it to 3
            // through int.Parse.
            if (param == null)
            {
                m_Rate = 1;
                return;
            }
            if (param.Length > 0)
            {
                m_Rate = int.Parse(param[0].ToString());
            }
        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;
            TSingleton<EventSystem>.S.Register(EventID.OnCoinsAdd, OnEventListener);
        }

        public void Stop()
        {
            m_Listener = null;

            TSingleton<EventSystem>.S.UnRegister(EventID.OnCoinsAdd, OnEventListener);
        }

        void OnEventListener(int key, params object[] args)
        {
            if (isReady)
            {
                m_Listener(true, this);
            }
            else
            {
                m_Listener(false, this);
            }
        }
    }

    public class CheckGoodTirgger : ITrigger
    {
        System.Action<bool, ITrigger> m_Listener;
        IUINodeFinder m_Finder;

        public bool isReady
        {
            get
            {
                // The coin check runs first, so the finder is searched only when coins exceed
                // 8000.
                return DataClassHandler<GameData>.data.GetCoins() > 8000 && m_Finder.FindNode(true) != null;
            }
        }

        public void SetParam(object[] param)
        {
            m_Finder = param[0] as IUINodeFinder;
        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;
            TSingleton<EventSystem>.S.Register(EngineEventID.OnPanelUpdate, OnEventListener);
            // Checks once right away with key 0, instead of waiting for the first panel update.
            OnEventListener(0);
        }

        public void Stop()
        {
            m_Listener = null;
            TSingleton<EventSystem>.S.UnRegister(EngineEventID.OnPanelUpdate, OnEventListener);
        }

        void OnEventListener(int key, params object[] args)
        {
            // After Stop the listener is null, so a call that still arrives returns without
            // reporting.
            if (m_Listener == null)
            {
                return;
            }

            if(isReady)
            {
                m_Listener(true, this);
            }
            else
            {
                m_Listener(false, this);
            }
        }
    }

    public class FreeLevelUpTrigger : ITrigger
    {
        System.Action<bool, ITrigger> m_Listener;

        public bool isReady
        {
            get
            {
                // A null or empty pipe list is not ready, which also keeps the later index [0]
                // from failing.
                if (DataClassHandler<GameData>.data.gardenData.pipeDataList == null || DataClassHandler<GameData>.data.gardenData.pipeDataList.Count < 1)
                {
                    return false;
                }

                // The ball row comes from the last clicked upgrade button, while the level comes
                // from the first pipe.
                TDBall tDBall = TDBallTable.GetData(TSingleton<UpgradeHandlerMgr>.S.GetLastBtnClick);
                double powNumber = UnityExtensions.GetPowNumber(1f + tDBall.upPrice, DataClassHandler<GameData>.data.gardenData.pipeDataList[0].level);
                // The double product is formatted with "#0", which rounds it to a whole number
                // with no decimals. For example, GetPowNumber returning 1.21 with price "100"
                // gives 121.0 and the string "121".
                BigInteger cost = new BigInteger((powNumber * Helper.String2Double(tDBall.price)).ToString("#0"));
                BigInteger exps = DataClassHandler<GameData>.data.GetExps();

                // Ready only when three things hold: that cost is above the current exps,
                // UpgradeHandlerMgr allows a free level-up for the same button, and the ad check
                // passes.
                return cost > exps && TSingleton<UpgradeHandlerMgr>.S.CanFreeLevelUp(TSingleton<UpgradeHandlerMgr>.S.GetLastBtnClick)
                    && UnityExtensions.CheckAdReady("Reward0", "ShopReward");
            }
        }

        public void SetParam(object[] pv)
        {

        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;
            TSingleton<EventSystem>.S.Register(EventID.PipeUpdate, OnEventListener);
        }

        public void Stop()
        {
            m_Listener = null;
            TSingleton<EventSystem>.S.UnRegister(EventID.PipeUpdate, OnEventListener);
        }

        void OnEventListener(int key, params object[] args)
        {
            if (isReady)
            {
                m_Listener(true, this);
            }
            else
            {
                m_Listener(false, this);
            }
        }
    }

    public class LevelUpBallTrigger : ITrigger
    {
        System.Action<bool, ITrigger> m_Listener;
        int m_Rate;


        public bool isReady
        {
            get
            {
                // The threshold is the price of ball row 0 times m_Rate. With price "500" and
                // m_Rate 3, exps must be above 1500.
                return DataClassHandler<GameData>.data.GetExps() > new BigInteger(TDBallTable.GetData(0).price) * m_Rate;
            }
        }

        public void SetParam(object[] pv)
        {
            if(pv.Length == 0)
            {
                return;
            }

            // The rate is read from pv[1], not pv[0]. With fewer than two entries m_Rate stays 0,
            // the threshold is 0, and any positive exps count as ready.
            if(pv.Length > 1)
            {
                m_Rate = int.Parse(pv[1].ToString());
            }
        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;
            TSingleton<EventSystem>.S.Register(EventID.OnCoinsAdd, OnEventListener);
        }

        public void Stop()
        {
            m_Listener = null;

            TSingleton<EventSystem>.S.UnRegister(EventID.OnCoinsAdd, OnEventListener);
        }

        void OnEventListener(int key, params object[] args)
        {
            if (isReady)
            {
                m_Listener(true, this);
            }
            else
            {
                m_Listener(false, this);
            }
        }
    }

    public class UnlockTrigger : ITrigger
    {
        System.Action<bool, ITrigger> m_Listener;

        public bool isReady
        {
            get
            {
                // Ready when there are no pipes at all, whether the list is null or empty.
                return DataClassHandler<GameData>.data.gardenData.pipeDataList == null || DataClassHandler<GameData>.data.gardenData.pipeDataList.Count == 0;
            }
        }

        public void SetParam(object[] pv)
        {

        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;
            // The condition is reported once, from Start. No event is registered, so it is not
            // rechecked later.
            if (isReady)
            {
                m_Listener(true, this);
            }
            else
            {
                m_Listener(false, this);
            }
        }

        public void Stop()
        {
            m_Listener = null;
        }
    }

    public class UserTagsCheckTrigger : ITrigger
    {
        bool m_IsReady = false;
        System.Action<bool, ITrigger> m_Listener;

        public void SetParam(object[] param)
        {
        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            // The listener is stored but never called, so this trigger reports nothing on its own.
            // Its isReady is always true.
            m_Listener = l;
        }

        public void Stop()
        {
            m_Listener = null;
        }

        public bool isReady
        {
            get
            {
                return true;
            }
        }

        void OnEventListener(int key, params object[] args)
        {
        }
    }

    /// <summary>
    /// Ready once the skill of the given id (as AddSkill takes it) has been won; rechecked on
    /// RefreshSkill.
    /// </summary>
    public class UseSkillTrigger : ITrigger
    {
        System.Action<bool, ITrigger> m_Listener;
        int m_SkillId;

        public bool isReady
        {
            get
            {
                // The null check keeps Contains from running on a missing skill list.
                return DataClassHandler<GameData>.data.gardenData.skillNums != null && DataClassHandler<GameData>.data.gardenData.skillNums.Contains(m_SkillId);
            }
        }

        public void SetParam(object[] param)
        {
            // param[0] is parsed from text, so "2" gives skill id 2.
            m_SkillId = int.Parse(param[0].ToString());
        }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;
            TSingleton<EventSystem>.S.Register(EventID.RefreshSkill, OnEventListener);
        }

        public void Stop()
        {
            m_Listener = null;
            TSingleton<EventSystem>.S.UnRegister(EventID.RefreshSkill, OnEventListener);
        }

        void OnEventListener(int key, params object[] args)
        {
            // Reports isReady directly, true or false, on each RefreshSkill.
            m_Listener(isReady, this);
        }
    }
}
