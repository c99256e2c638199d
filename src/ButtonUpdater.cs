/*
 * Picks how each upgrade row paints its button, description and progress, based on the updater
 * name the row carries. A static registry maps each name to one shared instance. GetUpdater looks
 * that instance up, and the row passes itself and its handler to UpdateButtonUI. The ball updater
 * compares the item's cost with the player's exps and with the free level-up offer. The skill
 * updater reads a boost's used count and remaining time from the garden by the config's key name.
 * The statistics updater only labels a settings button. Every updater reads live state from
 * DataClassHandler<GameData>.data on each call.
 */
using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Paints a row of the upgrade list; the row's buttonUpdater names which one.
    /// </summary>
    public abstract class ButtonUpdater
    {
        /// <summary>
        /// Every row that names an updater shares the same instance, so updaters keep no per-row
        /// state. A name missing from this map gives no updater.
        /// </summary>
        private static Dictionary<string, ButtonUpdater> s_Updaters = new Dictionary<string, ButtonUpdater>
        {
            { "BallButtonUpdater", new BallButtonUpdater() },
            { "SkillButtonUpdater", new SkillButtonUpdater() },
            { "StatisticsButtonUpdater", new StatisticsButtonUpdater() },
        };

        /// <summary>
        /// Returns null both for a null name and for an unregistered one. The null check comes
        /// first because Dictionary.TryGetValue throws on a null key, so callers must handle a null
        /// result.
        /// </summary>
        public static ButtonUpdater GetUpdater(string name)
        {
            ButtonUpdater updater;
            return name != null && s_Updaters.TryGetValue(name, out updater) ? updater : null;
        }

        public abstract void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler);
    }

    public class BallButtonUpdater : ButtonUpdater
    {
        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
            GardenData garden = DataClassHandler<GameData>.data.gardenData;
            // A null pipe means the ball with this item id has not been unlocked yet.
            PipeData pipe = garden.GetItem(item.ItemId);
            BigInteger cost = BallUpgradeHandler.GetCost(item.ItemId);
            string costTxt = StringHelper.FormatBigMoney(cost);
            if (pipe == null)
            {
                // A locked ball can be unlocked only when it is the next one.
                item.SetBtnStatus(ButtonType.Upgrade, item.ItemId == garden.pipeDataList.Count, costTxt, null, false);
                // Locked balls return here, so their level text, text position and level display
                // are never updated.
                return;
            }
            // A paid level-up takes priority whenever the exps cover the cost, and an exact match
            // is enough.
            if (cost <= DataClassHandler<GameData>.data.GetExps())
            {
                item.SetBtnStatus(ButtonType.Upgrade, true, costTxt);
            }
            else if (TSingleton<UpgradeHandlerMgr>.S.CanFreeLevelUp(item.ItemId) && UnityExtensions.CheckAdReady("Reward0", "ShopReward"))
            {
                // The free button appears only when the exps fall short, the manager allows a free
                // level-up for this item and a rewarded ad is ready.
                item.SetBtnStatus(ButtonType.Free, true, "Free");
            }
            else
            {
                // Short of exps with no free offer, the cost is still shown but the button is
                // disabled.
                item.SetBtnStatus(ButtonType.Upgrade, false, costTxt);
            }
            item.SetDesTxt(costTxt, "Lv." + pipe.level);
            item.SetTxtPos();
            item.UpdateLevel();
        }
    }

    /// <summary>
    /// A boost row: locked while its *Used is -1, free for the first use, then through an ad.
    /// </summary>
    public class SkillButtonUpdater : ButtonUpdater
    {
        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
            GardenData garden = DataClassHandler<GameData>.data.gardenData;
            int used = 0;
            int time = 0;
            // The default total is the configured duration. AutoJump replaces it with the garden's
            // accumulated total, so its bar measures against all the time added so far.
            int total = handler.itemConf.second;
            // A key name matching no case leaves used and time at 0, which shows a free button and
            // no timer.
            switch (handler.itemConf.keyName)
            {
                case "AutoJump":
                    used = garden.autoUsed;
                    time = garden.autoJumpTime;
                    total = garden.GetAutoTotal();
                    break;
                case "PowerUp":
                    used = garden.powerUsed;
                    time = garden.powerUpTime;
                    break;
                case "SpeedUp":
                    used = garden.speedUpUsed;
                    time = garden.speedUpTime;
                    break;
                case "RadiusMax":
                    used = garden.radiusMaxUsed;
                    time = garden.radiusMaxTime;
                    break;
            }
            // The garden stores -1 as the used count of a boost that is still locked.
            if (used < 0)
            {
                item.SetBtnStatus(ButtonType.Upgrade, false, "Locked", null, false);
            }
            else if (used == 0)
            {
                item.SetBtnStatus(ButtonType.Free, true, "Free");
            }
            else
            {
                // From the second use on, the button goes through an ad and is enabled only while
                // one is ready. Its text is the configured duration, for example "60s".
                item.SetBtnStatus(ButtonType.Ad, UnityExtensions.CheckAdReady("Reward0", "ShopReward"), handler.itemConf.second + "s");
            }
            // Shows the remaining seconds, such as "45s", or nothing once the boost has run out.
            item.SetDesTxt(time > 0 ? time + "s" : string.Empty, handler.itemConf.keyName);
            if (time > 0)
            {
                // The bar fill is remaining time divided by total, clamped to 0..1. For example,
                // 45 of 60 gives 0.75. A float division by a zero total gives infinity, which the
                // clamp turns into 1.
                item.UpdateTime(UnityEngine.Mathf.Clamp((float)time / total, 0, 1));
            }
        }
    }

    public class StatisticsButtonUpdater : ButtonUpdater
    {
        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
            // The statistics row is always enabled, and its button text is the config's key name.
            item.SetBtnStatus(ButtonType.Setting, true, handler.itemConf.keyName);
        }
    }
}
