/*
 * Registers the custom guide trigger and command types with GuideMgr and then starts guide
 * tracking. This happens only when StartGuide is called and AppConfig has the guide active.
 * Nothing happens on wake, so the guide stays idle until some caller runs StartGuide.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class GuideModule : AbstractModule
    {
        public GuideModule()
        {
            
        }

        public void StartGuide()
        {
            // With the guide inactive, no types are registered and tracking never starts.
            if (!AppConfig.S.isGuideActive)
            {
                return;
            }
            
            // Triggers and commands are registered before StartGuideTrack, so they are already
            // known when tracking begins. A second call to StartGuide repeats every registration.
            InitCustomTrigger();
            InitCustomCommand();

            TMonoSingleton<GuideMgr>.S.StartGuideTrack();
        }

        protected override void OnComAwake()
        {
            
        }
        
        protected void InitCustomTrigger()
        {
            // Nine trigger types, one for each ITrigger class in GuideTrigger.cs.
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(BuidGuideTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(UserTagsCheckTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(CheckGoodTirgger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(BallGuideTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(CapacityTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(LevelUpBallTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(FreeLevelUpTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(UnlockTrigger));
            TMonoSingleton<GuideMgr>.S.RegisterGuideTrigger(typeof(UseSkillTrigger));
        }

        protected void InitCustomCommand()
        {
            // Seven command types, one for each command class in GuideCommand.cs.
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(ToggleCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(MilkGuideHandCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(ShowTipsCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(ShowGuideCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(FinishStepDelayCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(StopJumpCommand));
            TMonoSingleton<GuideMgr>.S.RegisterGuideCommand(typeof(ResetLongBtnCommand));
        }
    }
}
