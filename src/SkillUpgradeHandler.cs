/*
 * Handles a click on a skill upgrade item. The first use of each of the four skills is free with a
 * fixed duration, and later uses go through a rewarded ad. OnUpgradeClick picks the path from a
 * per-skill use counter in the garden data. UseSkill then adds the skill time, plays its sound and
 * asks GardenMgr to check the skill effect. The ad path reaches UseSkill only through
 * OnShowAdCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Qarth;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class SkillUpgradeHandler : UpgradeHandler
    {
		public SkillUpgradeHandler()
		{

		}

        public override void OnUpgradeClick(int index)
        {
            base.OnUpgradeClick(index);
            bool isFreeUse = false;
            // The use counter rises on every click, before any ad result is known. A cancelled or
            // failed ad therefore still uses up the free first use. A keyName not listed here
            // leaves isFreeUse false and goes straight to the ad.
            switch (m_Conf.keyName)
            {
                case "AutoJump":
                    if (DataClassHandler<GameData>.data.gardenData.autoUsed == 0)
                    {
                        isFreeUse = true;
                    }
                    DataClassHandler<GameData>.data.gardenData.autoUsed += 1;
                    break;
                case "PowerUp":
                    if (DataClassHandler<GameData>.data.gardenData.powerUsed == 0)
                    {
                        isFreeUse = true;
                    }
                    DataClassHandler<GameData>.data.gardenData.powerUsed += 1;
                    break;
                case "SpeedUp":
                    if (DataClassHandler<GameData>.data.gardenData.speedUpUsed == 0)
                    {
                        isFreeUse = true;
                    }
                    DataClassHandler<GameData>.data.gardenData.speedUpUsed += 1;
                    break;
                case "RadiusMax":
                    if (DataClassHandler<GameData>.data.gardenData.radiusMaxUsed == 0)
                    {
                        isFreeUse = true;
                    }
                    DataClassHandler<GameData>.data.gardenData.radiusMaxUsed += 1;
                    break;
            }

            // A free use applies the skill at once with no ad. Passing isFreeUse true makes
            // UseSkill use the fixed free durations.
            if (isFreeUse)
            {
                UseSkill(m_Conf.keyName, isFreeUse);
                return;
            }

            // Every other use asks for a rewarded ad under the skill's key. The skill is then
            // applied later, from OnShowAdCallBack.
            UnityExtensions.ClickRewardBonus(m_Conf.keyName, OnShowAdCallBack);
        }

        void OnShowAdCallBack(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            // Both the show and the reward must succeed, or nothing is applied. The use counter
            // raised in OnUpgradeClick stays raised either way.
            if (isShowSuccess && isRewardSuccess)
            {
                UseSkill(rewardID);

                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("BonusSuccGet", rewardID);
            }
        }

        void UseSkill(string rewardID, bool isFreeUse = false)
        {
            // Paid uses take their duration from m_Conf.second, while a free use overrides it: 180
            // for AutoJump and 60 for the others. For example, with m_Conf.second 30, the first
            // PowerUp adds 60 and a later ad-paid one adds 30.
            int second = m_Conf.second;
            // A reward id that matches none of the cases adds no time and plays no sound.
            switch (rewardID)
            {
                case "AutoJump":
                    if (isFreeUse)
                    {
                        second = 180;
                    }
                    DataClassHandler<GameData>.data.gardenData.AddJumpTime(second);
                    // AutoJump plays no sound. Every case adds its time first and calls
                    // OnSkillEffectCheck after that.
                    TSingleton<GardenMgr>.S.OnSkillEffectCheck(SkillType.AutoJump);
                    break;
                case "PowerUp":
                    TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString(ConstType.SOUND_FIRE));
                    if (isFreeUse)
                    {
                        second = 60;
                    }

                    DataClassHandler<GameData>.data.gardenData.AddPowerUpTime(second);
                    TSingleton<GardenMgr>.S.OnSkillEffectCheck(SkillType.PowerUp);
                    break;
                case "SpeedUp":
                    if (isFreeUse)
                    {
                        second = 60;
                    }
                    TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString(ConstType.SOUND_SPEEDUP));
                    DataClassHandler<GameData>.data.gardenData.AddSpeedUpTime(second);
                    TSingleton<GardenMgr>.S.OnSkillEffectCheck(SkillType.SpeedUp);
                    break;
                case "RadiusMax":
                    if (isFreeUse)
                    {
                        second = 60;
                    }
                    TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString(ConstType.SOUND_BIG));
                    DataClassHandler<GameData>.data.gardenData.AddRadiusMaxTime(second);
                    TSingleton<GardenMgr>.S.OnSkillEffectCheck(SkillType.RadiusMax);
                    break;
            }
        }
    }
}
