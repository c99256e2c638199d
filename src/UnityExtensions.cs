using System;
using Qarth;

namespace SydaTia.Game
{
    public static class UnityExtensions
    {
        /// <summary>
        /// Launch speed that reaches the height under the gravity: √(2·|g|·h).
        /// </summary>
        public static float GetVelocity(float gravity, float height)
        {
            return (float)Math.Sqrt(2 * Math.Abs(gravity) * height);
        }

        public static double GetPowNumber(double x, int n)
        {
            return Math.Pow(x, n);
        }

        /// <summary>
        /// Shows a rewarded ad; the callback gets whether it was shown, whether the reward was
        /// earned, and the reward id.
        /// </summary>
        public static void ClickRewardBonus(string rewardId, Action<bool, bool, string> callback)
        {
            RewardAds.Show(rewardId, callback);
        }

        public static bool CheckAdReady(string adName, string place)
        {
            return RewardAds.IsReady(adName, place);
        }
    }
}
