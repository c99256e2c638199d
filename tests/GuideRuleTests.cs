/*
 * Checks guide triggers and guide commands against a game started by StartGame. Track sets a
 * trigger's params, starts it and records every readiness value it reports, in order. Run wraps a
 * single command in a GuideStep and starts it, so finished reflects only that command. Each test
 * then changes the garden, exps, coins or UI and asserts on isReady, on the recorded calls or on
 * finished.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// Each registered trigger's readiness and each command's finish rules, in a started game.
    /// </summary>
    public class GuideRuleTests : GameTest
    {
        /// <summary>
        /// The returned list grows as the trigger reports. It stays empty if the trigger never
        /// calls back, which is different from being ready.
        /// </summary>
        static List<bool> Track(ITrigger trigger, params object[] param)
        {
            List<bool> calls = new List<bool>();
            trigger.SetParam(param);
            trigger.Start((ready, t) => calls.Add(ready));
            return calls;
        }

        static GuideStep Run(AbstractGuideCommand command, params object[] param)
        {
            command.SetParam(param);
            // A step holding only this command, so the step finishes exactly when the command
            // does.
            GuideStep step = new GuideStep(new List<AbstractGuideCommand> { command }, null);
            step.Start();
            return step;
        }

        [Fact]
        public void PipeTriggersFollowThePipesAndSkills()
        {
            StartGame();
            UnlockTrigger unlock = new UnlockTrigger();
            // With no ball unlocked yet, the unlock trigger reports ready once, as soon as it
            // starts.
            Assert.Equal(new[] { true }, Track(unlock));
            BallGuideTrigger ballGuide = new BallGuideTrigger();
            List<bool> ballCalls = Track(ballGuide);
            FreeLevelUpTrigger free = new FreeLevelUpTrigger();
            Track(free);
            UseSkillTrigger useSkill = new UseSkillTrigger();
            // With the param "2", this trigger reports false at once and turns true only after
            // pipe 2 is added and time has passed.
            List<bool> skillCalls = Track(useSkill, "2");
            // Before any ball exists, neither the ball guide nor the free level-up is ready.
            Assert.False(ballGuide.isReady);
            Assert.False(free.isReady);

            UnlockFirstBall();
            Assert.Equal(new[] { true }, ballCalls);
            // A fresh unlock trigger is no longer ready once the first ball exists.
            Assert.False(new UnlockTrigger().isReady);
            // Freezing the ball means the exps change only through the test's own calls during the
            // free level-up checks.
            TSingleton<GardenMgr>.S.StopJump(true);

            // Free only while the exps fall short of the level-up and an ad is ready.
            Assert.True(free.isReady);
            RewardAds.s_AdAvailable = false;
            Assert.False(free.isReady);
            RewardAds.s_AdAvailable = true;
            // 50 exps cover the level-0 cost (PlayTests shows the first level-up costs 50), so the
            // free offer no longer applies.
            PlayerInfoMgr.AddExps(50);
            Assert.False(free.isReady);

            TSingleton<GardenMgr>.S.AddLevel(0, 1);
            Assert.False(ballGuide.isReady);
            TSingleton<GardenMgr>.S.AddPipe(1);
            // The run of just over a second gives the newly added pipe time before readiness is
            // checked, as PlayTests also waits before skills unlock.
            Engine.Run(1.1f);
            Assert.False(useSkill.isReady);
            TSingleton<GardenMgr>.S.AddPipe(2);
            Engine.Run(1.1f);
            // The first value is the false reported at start and the second is the single true
            // reported after pipe 2.
            Assert.Equal(new[] { false, true }, skillCalls);

            // Once stopped, the trigger records nothing more, even when another skill is added.
            useSkill.Stop();
            Garden.AddSkill(3);
            Assert.Equal(2, skillCalls.Count);
        }

        [Fact]
        public void CoinAndExpTriggersCheckTheirThresholds()
        {
            StartGame();
            BuidGuideTrigger build = new BuidGuideTrigger();
            List<bool> buildCalls = Track(build);
            CheckGoodTirgger checkGood = new CheckGoodTirgger();
            // The trigger is given a UI node that is not on screen yet, so it reports false
            // immediately.
            List<bool> goodCalls = Track(checkGood, new UINodeFinder("SettingPanel/m_RateButton"));
            Assert.Equal(new[] { false }, goodCalls);

            // More than 8000 coins: exactly 8000 is not enough.
            Data.AddGoldCount(7000);
            Assert.False(build.isReady);
            // 7001 coins passes the threshold, but the trigger records only after the BuildGuide
            // event is sent.
            Data.AddGoldCount(1);
            TSingleton<EventSystem>.S.Send(EventID.BuildGuide);
            Assert.Equal(new[] { true }, buildCalls);
            Assert.False(checkGood.isReady);
            // Opening the settings shows the watched node, which makes the trigger ready.
            Tap("GamingPanel/m_BtnSetting");
            Assert.True(checkGood.isReady);
            Assert.Contains(true, goodCalls);
            checkGood.Stop();
            int calls = goodCalls.Count;
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.SettingPanel);
            // Once the trigger is stopped, closing the panel adds no further calls.
            Assert.Equal(calls, goodCalls.Count);

            CapacityTrigger capacity = new CapacityTrigger();
            // Started with a null param, this trigger reports false at start and again as exps
            // change, and never turns ready in this test.
            List<bool> capacityCalls = Track(capacity, null);
            LevelUpBallTrigger anyExps = new LevelUpBallTrigger();
            // With only "0", any exps at all make the trigger ready.
            Track(anyExps, "0");
            LevelUpBallTrigger thrice = new LevelUpBallTrigger();
            // With "0" and "3", the exps must reach three times the price. With a cost of 50 that
            // is 150, so 1 exp is not enough but 151 is.
            Track(thrice, "0", "3");
            UserTagsCheckTrigger tags = new UserTagsCheckTrigger();
            // This trigger is ready without ever calling back, so its recorded list stays empty.
            Assert.Empty(Track(tags));
            Assert.True(tags.isReady);

            // With one param the rate stays 0; the second param is the price multiple.
            PlayerInfoMgr.AddExps(1);
            Assert.True(anyExps.isReady);
            Assert.False(thrice.isReady);
            PlayerInfoMgr.AddExps(150);
            Assert.True(thrice.isReady);
            Assert.False(capacity.isReady);
            Assert.Equal(new[] { false, false }, capacityCalls);
        }

        [Fact]
        public void ToggleCommandFinishesOnlyWhenSwitchedOn()
        {
            StartGame();
            Tap("GamingPanel/m_BtnSetting");
            GuideStep step = Run(new ToggleCommand(), new UINodeFinder("SettingPanel/m_MusicToggle"));
            // Music starts on, so the first tap switches it off and leaves the step open. The
            // second tap switches it back on and finishes the step.
            Tap("SettingPanel/m_MusicToggle");
            Assert.False(step.finished);
            Tap("SettingPanel/m_MusicToggle");
            Assert.True(step.finished);
        }

        [Fact]
        public void StopJumpHoldsTheStepUntilReleased()
        {
            StartGame();
            UnlockFirstBall();
            Rigidbody2D body = TSingleton<GardenMgr>.S.Pipes[0].ball.GetComponent<Rigidbody2D>();
            // "true" freezes the ball and keeps the step unfinished until a later command releases
            // it.
            GuideStep stop = Run(new StopJumpCommand(), "true");
            Assert.False(stop.finished);
            Assert.False(body.simulated);

            // A frozen ball is not restarted by the auto-jump check.
            Garden.AddJumpTime(10);
            TSingleton<GardenMgr>.S.OnSkillEffectCheck(SkillType.AutoJump);
            Assert.False(body.simulated);

            // "false" releases the ball and finishes its own step immediately.
            Assert.True(Run(new StopJumpCommand(), "false").finished);
            Assert.True(body.simulated);
        }

        [Fact]
        public void TipsFinishOnCloseOnlyWithTheirFlagAndTheDelayClosesThem()
        {
            StartGame();
            // With only the tip key, closing the tips does not finish the step.
            GuideStep kept = Run(new ShowTipsCommand(), "tip_tap");
            Assert.Equal("Tap the jump button to make the ball jump", TextAt("GuideTipsPanel/m_TxtTips"));
            Tap("GuideTipsPanel/m_BtnClose");
            Assert.False(kept.finished);

            // "true" lets closing finish the step. The vector "0,300,0" places the tip text at y
            // 300.
            GuideStep flagged = Run(new ShowTipsCommand(), "tip_tap", "true", "0,300,0");
            Assert.Equal(300f, Engine.Find("GuideTipsPanel/m_TxtTips").transform.localPosition.y);
            // After 0.5 s the one-second delay has not finished. By 1.1 s it has, and it also
            // finishes the flagged tips step and closes the tips panel.
            GuideStep delay = Run(new FinishStepDelayCommand(), "1");
            Engine.Run(0.5f);
            Assert.False(delay.finished);
            Assert.True(IsOpen(UIID.GuideTipsPanel));
            Engine.Run(0.6f);
            Assert.True(delay.finished);
            Assert.True(flagged.finished);
            Assert.False(IsOpen(UIID.GuideTipsPanel));
        }

        [Fact]
        public void ResetLongBtnStopsAHeldButtonAndNeedsItsNode()
        {
            StartGame();
            UnlockFirstBall();
            TSingleton<GardenMgr>.S.StopJump(true);
            PlayerInfoMgr.AddExps(290);
            Selectable button = (Selectable)Engine.Find(Row(0, "m_BtnLongConfirm")).Find(typeof(Selectable));
            // Holding past the 0.5 s threshold levels the ball repeatedly while the 290 exps last.
            button.OnPointerDown(null);
            Engine.Run(0.6f);
            int level = Garden.pipeDataList[0].level;
            Assert.True(level > 0);

            // When its node cannot be found, the command leaves its step unfinished.
            Assert.False(Run(new ResetLongBtnCommand(), new UINodeFinder("GamingPanel/m_Missing")).finished);
            // Given the row node, the command finishes and stops the held repeat, so the level
            // does not change during the next 0.5 s.
            Assert.True(Run(new ResetLongBtnCommand(), new UINodeFinder(Row(0))).finished);
            Engine.Run(0.5f);
            Assert.Equal(level, Garden.pipeDataList[0].level);
        }

        [Fact]
        public void GuideButtonAndHandFinishOnTheirClicks()
        {
            StartGame();
            UnlockFirstBall();
            // The guide button stays shown until the jump is tapped, which finishes the step and
            // hides the button.
            GuideStep guide = Run(new ShowGuideCommand());
            Assert.True(Shown("GamingPanel/m_GuideBtn"));
            Tap("GamingPanel/m_BtnJump");
            Assert.True(guide.finished);
            Assert.False(Shown("GamingPanel/m_GuideBtn"));

            // A finished step no longer hears the jump.
            (TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) as GamingPanel).ShowGuideBtn();
            // The step is finished, so this jump tap no longer hides the reshown guide button.
            Tap("GamingPanel/m_BtnJump");
            Assert.True(Shown("GamingPanel/m_GuideBtn"));

            // The hand appears under the target button and is removed once that button is tapped.
            GuideStep hand = Run(new MilkGuideHandCommand(), new UINodeFinder("GamingPanel/m_BtnSetting"));
            Assert.True(Shown("GamingPanel/m_BtnSetting/GuideHand"));
            Assert.False(hand.finished);
            Tap("GamingPanel/m_BtnSetting");
            Assert.True(hand.finished);
            Assert.False(Shown("GamingPanel/m_BtnSetting/GuideHand"));
        }
    }
}
