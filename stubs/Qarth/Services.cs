// Stand-ins for the framework's modules and config, and for the outside services it fronts: the
// sound device (AudioMgr logs and records what it plays), the store page (SocialMgr), analytics
// (DataAnalysisMgr) and the rewarded-ad network (RewardAds). None of these services is rebuilt.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public abstract class AbstractModule
    {
        /// <summary>
        /// Wakes the module, as its owner does at start.
        /// </summary>
        public void AwakeCom()
        {
            OnComAwake();
        }

        protected virtual void OnComAwake()
        {
        }
    }

    public class AppConfig : TSingleton<AppConfig>
    {
        public bool isGuideActive = true;
    }

    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        public bool isSoundEnable = true;
        public bool isMusicEnable = true;
        internal readonly List<string> m_Played = new List<string>();

        /// <summary>
        /// Nothing plays while sound is off; the id is then -1.
        /// </summary>
        public int PlaySoundShoot(string name)
        {
            if (!isSoundEnable)
            {
                return -1;
            }
            m_Played.Add(name);
            Log.i("[sound] " + name);
            return m_Played.Count;
        }

        public void PlaySound(string name)
        {
            PlaySoundShoot(name);
        }

        public void SetVolume(int id, float volume)
        {
        }
    }

    public class SocialMgr : TSingleton<SocialMgr>
    {
        internal int m_RatePageOpened;

        public void OpenMarketRatePage()
        {
            m_RatePageOpened++;
            Log.i("[store] rate page opened");
        }
    }

    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        internal readonly List<string> m_Events = new List<string>();

        public void CustomEvent(string eventName, string value)
        {
            m_Events.Add(eventName + ":" + value);
        }
    }

    /// <summary>
    /// The rewarded-ad network: an ad is ready and watched to the end, unless a test says there is
    /// none.
    /// </summary>
    public static class RewardAds
    {
        internal static bool s_AdAvailable = true;

        static RewardAds()
        {
            Engine.OnReset(() => s_AdAvailable = true);
        }

        public static bool IsReady(string adName, string place)
        {
            return s_AdAvailable;
        }

        public static void Show(string rewardId, Action<bool, bool, string> callback)
        {
            Log.i("[ad] " + rewardId + (s_AdAvailable ? " watched" : " not available"));
            callback(s_AdAvailable, s_AdAvailable, rewardId);
        }
    }
}
