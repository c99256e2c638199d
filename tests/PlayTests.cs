/*
 * Plays the game end to end from a fresh start, as a player would. The scenarios cover balls,
 * bounces, boosts, capacity levels and reloading, the gift, reward, setting, rate and statistics
 * panels, messages, the new-player guide, preloading and row states. Tests drive the game through
 * Tap, Hold, Open and Engine.Run. They assert on saved data (Data, Garden), singleton managers and
 * the text or visibility of UI nodes found by path. Row(n, child) addresses the n-th upgrade row:
 * rows 0 and 1 are balls, 4 to 7 are boosts and 8 is statistics.
 */
using Qarth;
using UnityEngine;
using Xunit;

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// One test for each part of the game, each from the start as a player would reach it.
    /// </summary>
    public class PlayTests : GameTest
    {
        [Fact]
        public void BallBouncesAndEachLandingScoresOverTheBall()
        {
            StartGame();
            UnlockFirstBall();
            PipeData pipe = Garden.pipeDataList[0];
            // Waits up to 3 s of game time for the first landing.
            RunUntil(() => pipe.bounces == 1, 3);

            // Level 0 scores the table's base of 10 on the first landing.
            Assert.Equal("+10", TextAt("WorldUIPanel/ScoreText/m_TxtScore"));
            Assert.Equal("10", Data.GetExps().ToString());
            Assert.Equal("10", pipe.strTotalEnergy);
            // With a single pipe, every landing adds the same amount to the exps and to that
            // pipe's energy, so the two stay equal.
            Engine.Run(2);
            Assert.True(pipe.bounces > 1);
            Assert.Equal(Data.GetExps().ToString(), pipe.strTotalEnergy);
        }

        [Fact]
        public void TapRestartsAStoppedBall()
        {
            StartGame();
            UnlockFirstBall();
            Rigidbody2D body = TSingleton<GardenMgr>.S.Pipes[0].ball.GetComponent<Rigidbody2D>();
            // Left without boosts, the ball eventually stops, which is detected once its body is
            // no longer simulated.
            RunUntil(() => !body.simulated, 40);
            int bounces = Garden.pipeDataList[0].bounces;

            // The tap simulates the body again straight away and counts one click.
            Tap("GamingPanel/m_BtnJump");
            Assert.True(body.simulated);
            Assert.Equal(1, TSingleton<GardenMgr>.S.clickCount);
            RunUntil(() => Garden.pipeDataList[0].bounces > bounces, 3);
        }

        [Fact]
        public void BoostsAreFreeFirstThenThroughAnAdAndEndWithTheirTime()
        {
            StartGame();
            UnlockFirstBall();
            // Setting every used count to 0 makes all four boosts free, and the one-second run
            // comes before the rows are tapped.
            Garden.autoUsed = Garden.powerUsed = Garden.speedUpUsed = Garden.radiusMaxUsed = 0;
            Engine.Run(1);
            // Rows 4 to 7 are AutoJump, PowerUp, SpeedUp and RadiusMax, in the same order as the
            // times asserted next.
            for (int row = 4; row <= 7; row++)
            {
                Tap(Row(row, "m_BtnConfirm"));
            }
            GardenMgr garden = TSingleton<GardenMgr>.S;
            // Auto jump lasts 180 s and each of the other boosts lasts 60 s, during which its rate
            // doubles.
            Assert.Equal(new[] { 180, 60, 60, 60 }, new[] { Garden.autoJumpTime, Garden.powerUpTime, Garden.speedUpTime, Garden.radiusMaxTime });
            Assert.True(garden.autoJump);
            Assert.Equal(new[] { 2f, 2f, 2f }, new[] { garden.powerRate, garden.speedRate, garden.radiusMaxRate });

            // After 61 s the three 60-second boosts have ended and their rates fall back to 1.
            // Auto jump, with 180 s, is still keeping the ball moving.
            Engine.Run(61);
            Assert.Equal(new[] { 1f, 1f, 1f }, new[] { garden.powerRate, garden.speedRate, garden.radiusMaxRate });
            Assert.True(garden.autoJump);
            Assert.True(garden.Pipes[0].ball.GetComponent<Rigidbody2D>().simulated);

            // The second use goes through the ad and lasts the row's configured time.
            Assert.True(Shown(Row(5, "m_ImgAd")));
            Tap(Row(5, "m_BtnConfirm"));
            Assert.Equal(60, Garden.powerUpTime);
            Assert.Contains("BonusSuccGet:PowerUp", TMonoSingleton<DataAnalysisMgr>.S.m_Events);

            // The extra 120 s brings the total to 181 s, past auto jump's 180, so it ends and its
            // stored total is cleared.
            Engine.Run(120);
            Assert.False(garden.autoJump);
            Assert.Equal(0, Garden.autoJumpTimeTotal);
        }

        [Fact]
        public void PlayerDataLevelsCapacityAndComesBackAfterARestart()
        {
            StartGame();
            UnlockFirstBall();
            TSingleton<GardenMgr>.S.StopJump(true);
            // With the ball frozen, only the 1000 added here moves the exps and capacity level.
            PlayerInfoMgr.AddExps(1000);

            // 1000 fills 300, then 450, and leaves 250 of the next 600.
            Assert.Equal(3, Data.capLevel);
            Assert.Equal("250", Data.GetExps().ToString());
            Assert.Equal("600", Data.GetCapacity().ToString());
            Assert.StartsWith("Lv.3 ", TextAt("GamingPanel/m_TxtExps"));
            // Raises ball 0 to level 2 before the reload, so the restart can check that the pipe
            // level was saved.
            TSingleton<GardenMgr>.S.AddLevel(0, 2);
            Engine.Run(1);

            // Reset and a second StartGame reload from the saved state. Capacity level, exps, the
            // pipe level and a single pipe must all come back.
            Engine.Reset();
            StartGame();
            Assert.Equal(3, Data.capLevel);
            Assert.Equal("250", Data.GetExps().ToString());
            Assert.Equal(2, Garden.pipeDataList[0].level);
            Assert.Single(TSingleton<GardenMgr>.S.Pipes);
            // Coins added after the reload start from the saved 1000.
            Data.AddGoldCount(5);
            Assert.Equal("1005", Data.strCoins);
            Assert.NotEqual(string.Empty, GameData.LastPlayTimeString);
        }

        [Fact]
        public void PipeLevelsUnlockAutoJumpAndNewPipesRevealTheirSkills()
        {
            StartGame();
            UnlockFirstBall();
            GardenMgr garden = TSingleton<GardenMgr>.S;
            // Five levels leave auto jump locked at -1, and the sixth level unlocks it at 0.
            garden.AddLevel(0, 5);
            Assert.Equal(-1, Garden.autoUsed);
            garden.AddLevel(0, 1);
            Assert.Equal(0, Garden.autoUsed);

            // Adding pipes 1 to 3 shows the skill effect at once, but the boosts stay locked until
            // just over a second has passed.
            for (int id = 1; id <= 3; id++)
            {
                garden.AddPipe(id);
            }
            Assert.True(Shown("GamingPanel/m_SkillEffect"));
            Assert.Equal(-1, Garden.powerUsed);
            Engine.Run(1.1f);
            Assert.Equal(new[] { 1, 2, 3 }, Garden.skillNums);
            Assert.Equal(new[] { 0, 0, 0 }, new[] { Garden.powerUsed, Garden.speedUpUsed, Garden.radiusMaxUsed });
            // The fourth pipe, at index 3, is placed at x 7.5.
            Assert.Equal(7.5f, garden.Pipes[3].transform.position.x);

            // Level 10 raises the height by 10 of 100, and a running ball bounces that much higher.
            Garden.AddJumpTime(60);
            garden.OnSkillEffectCheck(SkillType.AutoJump);
            Transform ball = garden.Pipes[0].ball.transform;
            float before = Peak(ball);
            garden.AddLevel(0, 4);
            // Peak measures the bounce height before and after the four extra levels. The expected
            // gain lies between 0.11 and 0.15.
            Assert.InRange(Peak(ball) - before, 0.11f, 0.15f);

            // A garden whose map was never built takes its first pipe too.
            GardenData fresh = new GardenData();
            // InitItem on a fresh GardenData both adds the pipe and makes GetItem find it.
            fresh.InitItem(0);
            Assert.Same(fresh.pipeDataList[0], fresh.GetItem(0));
        }

        [Fact]
        public void BallRowsUnlockLevelUpHoldAndLevelUpForFree()
        {
            StartGame();
            // The first ball costs nothing. Its pipe is added only after the new-ball panel has
            // closed, within 6 s.
            Tap(Row(0, "m_BtnLongConfirm"));
            Assert.True(IsOpen(UIID.NewBallPanel));
            Assert.Empty(Garden.pipeDataList);
            Engine.Run(6);
            Assert.False(IsOpen(UIID.NewBallPanel));
            Assert.Single(TSingleton<GardenMgr>.S.Pipes);

            TSingleton<GardenMgr>.S.StopJump(true);
            PlayerInfoMgr.AddExps(250);
            BigInteger before = Data.GetExps();
            Tap(Row(0, "m_BtnLongConfirm"));
            Assert.Equal(1, Garden.pipeDataList[0].level);
            // The first level-up costs 50, so 250 exps drop by exactly 50.
            Assert.Equal((before - 50).ToString(), Data.GetExps().ToString());

            // Held past 0.5 s the button repeats every 0.1 s while the exps last.
            Hold(Row(0, "m_BtnLongConfirm"), 1.2f);
            Assert.True(Garden.pipeDataList[0].level >= 4);
            // The hold stops once the next cost exceeds the remaining exps.
            Assert.True(BallUpgradeHandler.GetCost(0) > Data.GetExps());

            int level = Garden.pipeDataList[0].level;
            // With the exps short and an ad ready, the row offers a free level-up, which adds
            // exactly one level.
            Assert.Equal("Free", TextAt(Row(0, "m_BtnTxt")));
            Tap(Row(0, "m_BtnConfirm"));
            Assert.Equal(level + 1, Garden.pipeDataList[0].level);

            // The next ball costs its price of 500, once the capacity holds that much.
            PlayerInfoMgr.AddExps(1000);
            PlayerInfoMgr.AddExps(300);
            before = Data.GetExps();
            Tap(Row(1, "m_BtnLongConfirm"));
            // Unlocking ball 1 removes its 500 price, and its pipe appears after its panel closes.
            Assert.Equal((before - 500).ToString(), Data.GetExps().ToString());
            Engine.Run(6);
            Assert.Equal(2, TSingleton<GardenMgr>.S.Pipes.Count);
        }

        [Fact]
        public void GiftPanelGivesEnergyOrLevelsEveryPipe()
        {
            StartGame();
            UnlockFirstBall();
            Open(UIID.GiftPanel, GiftType.UpgradeAll);

            // With one pipe the gift is always energy: upMoney 10 × capLevel 1 × 3.
            Assert.True(Shown("GiftPanel/m_EnergyGet"));
            Assert.False(Shown("GiftPanel/m_LevelUpGet"));
            // 30 is the energy amount shown on the panel before it is claimed.
            Assert.Equal("30", TextAt("GiftPanel/m_Energy"));
            Tap("GiftPanel/m_BtnEnergy");
            // Claiming the energy adds to the money the player owns and closes the panel.
            Assert.Equal("80", Data.GetMoneyOwn().ToString());
            Assert.False(IsOpen(UIID.GiftPanel));

            TSingleton<GardenMgr>.S.AddPipe(1);
            Open(UIID.GiftPanel, GiftType.UpgradeAll);
            Assert.True(Shown("GiftPanel/m_LevelUpGet"));
            // With no ad ready, tapping level-up does nothing: the panel stays open and pipe 1
            // stays at level 0.
            RewardAds.s_AdAvailable = false;
            Tap("GiftPanel/m_BtnLevelUp");
            Assert.True(IsOpen(UIID.GiftPanel));
            Assert.Equal(0, Garden.pipeDataList[1].level);

            RewardAds.s_AdAvailable = true;
            Tap("GiftPanel/m_BtnLevelUp");
            // With an ad, every pipe is raised to level 5.
            Assert.Equal(new[] { 5, 5 }, Garden.pipeDataList.ConvertAll(p => p.level));
            Assert.False(IsOpen(UIID.GiftPanel));
        }

        [Fact]
        public void RewardPanelPaysOnceOrTwiceThroughTheAd()
        {
            StartGame();
            Open(UIID.RewardPanel, 1);

            // upMoney 10 × 20 × 1.
            Assert.Equal("200", TextAt("RewardPanel/m_TxtReward"));
            Tap("RewardPanel/m_BtnCollect");
            Assert.Equal("200", Data.GetExps().ToString());
            Assert.False(IsOpen(UIID.RewardPanel));

            // Twice 200 fills the first 300 and leaves 300 of the next 450.
            Open(UIID.RewardPanel, 1);
            Tap("RewardPanel/m_BtnCollectDouble");
            // The doubled reward of 400 moves the capacity level from 1 to 2.
            Assert.Equal(2, Data.capLevel);
            Assert.Equal("300", Data.GetExps().ToString());

            RewardAds.s_AdAvailable = false;
            Open(UIID.RewardPanel, 1);
            // Without an ad, the double button is not interactable and the panel stays open.
            Assert.False(((UnityEngine.UI.Button)Engine.Find("RewardPanel/m_BtnCollectDouble").Find(typeof(UnityEngine.UI.Button))).interactable);
            Assert.True(IsOpen(UIID.RewardPanel));
        }

        [Fact]
        public void SettingPanelSavesTheTogglesAndClosesWithItsMask()
        {
            StartGame();
            Tap("GamingPanel/m_BtnSetting");
            Assert.True(IsOpen(UIID.SettingPanel));
            Assert.NotNull(TMonoSingleton<UIMgr>.S.FindPanel(EngineUI.MaskPanel));
            Assert.Equal("Sound", TextAt("SettingPanel/m_TxtSound"));
            Assert.Equal("On", TextAt("SettingPanel/m_TxtSoundState"));

            Tap("SettingPanel/m_SoundToggle");
            Tap("SettingPanel/m_BuzzToggle");
            // The toggles save 0 into PlayerPrefs. Sound turns off while music is untouched.
            Assert.Equal(0, PlayerPrefs.GetInt("SoundOpenState", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("BuzzState", 1));
            Assert.False(TMonoSingleton<AudioMgr>.S.isSoundEnable);
            Assert.True(TMonoSingleton<AudioMgr>.S.isMusicEnable);
            Assert.Equal("Off", TextAt("SettingPanel/m_TxtSoundState"));

            Tap("SettingPanel/m_BtnClose");
            // The panel and its mask are both gone 0.3 s after the close tap.
            Engine.Run(0.3f);
            Assert.False(IsOpen(UIID.SettingPanel));
            Assert.Null(TMonoSingleton<UIMgr>.S.FindPanel(EngineUI.MaskPanel));

            Tap("GamingPanel/m_BtnSetting");
            // Reopening the panel reads back the saved states: sound off, music still on.
            Assert.Equal("Off", TextAt("SettingPanel/m_TxtSoundState"));
            Assert.Equal("On", TextAt("SettingPanel/m_TxtMusicState"));
        }

        [Fact]
        public void RatePanelOpensFromTheSettingsAndOpensTheStorePage()
        {
            StartGame();
            Tap("GamingPanel/m_BtnSetting");
            Tap("SettingPanel/m_RateButton");
            Assert.True(IsOpen(UIID.RatePanel));
            // Opening the rate panel stores -1 under its rate record key.
            Assert.Equal(-1f, PlayerPrefs.GetFloat("record_rate_1202"));

            Tap("RatePanel/m_RateBtn");
            // The rate button opens the store page once and closes the panel.
            Assert.Equal(1, TSingleton<SocialMgr>.S.m_RatePageOpened);
            Assert.False(IsOpen(UIID.RatePanel));
        }

        [Fact]
        public void StatisticsRowOpensTheTotalsWithARowForEachBall()
        {
            StartGame();
            UnlockFirstBall();
            Engine.Run(2);
            // The statistics row opens the panel and logs an analytics event.
            Tap(Row(8, "m_BtnConfirm"));
            Assert.True(IsOpen(UIID.StatisticsPanel));
            Assert.Contains("ClickStatistic:1", TMonoSingleton<DataAnalysisMgr>.S.m_Events);

            PipeData pipe = Garden.pipeDataList[0];
            Assert.Equal("Lv:0", TextAt("StatisticsPanel/m_ListView/ball0/m_Lv"));
            Assert.Equal(pipe.bounces.ToString(), TextAt("StatisticsPanel/m_TxtTotalBounce"));
            // After a 2 s run, the total time is still a single digit of seconds, so
            // GetTotalTime's format gives "00:00:0" followed by that digit.
            Assert.Equal("00:00:0" + Data.totalTime, TextAt("StatisticsPanel/m_TxtTime"));

            // Rows and totals follow the bounces while open.
            int bounces = pipe.bounces;
            RunUntil(() => pipe.bounces > bounces, 5);
            // The open panel keeps its ball row and totals in step with new bounces.
            Assert.Equal("Bounces:" + pipe.bounces, TextAt("StatisticsPanel/m_ListView/ball0/m_Bounce"));
            Assert.Equal(pipe.strTotalEnergy, TextAt("StatisticsPanel/m_TxtTotalEnergy"));

            Tap("StatisticsPanel/m_btnClose");
            Assert.False(IsOpen(UIID.StatisticsPanel));
        }

        [Fact]
        public void PopAndFloatMessagesShowThenCloseTheirPanels()
        {
            StartGame();
            Engine.Run(1);
            UIUtils.ShowPopMsg("first", Vector3.zero);
            UIUtils.ShowPopMsg("second", Vector3.zero);
            Transform root = Engine.Find("PopMsgPanel/m_Root").transform;
            // The second message does not appear straight away. It joins the root about 0.2 s
            // later as the second child.
            Assert.Single(root.m_Children);
            Engine.Run(0.2f);
            Assert.Equal(2, root.m_Children.Count);
            Assert.Equal("second", root.m_Children[1].GetComponent<UnityEngine.UI.Text>().text);
            Engine.Run(1);
            // The pop-message panel closes itself within about a second of the last message.
            Assert.False(IsOpen(UIID.PopMsgPanel));

            UIUtils.ShowFloatingMsg("hello");
            Assert.Equal("hello", TextAt("FloatMessagePanel/FloatMessage"));
            Engine.Run(1);
            // The floating message panel is removed within a second.
            Assert.Null(TMonoSingleton<UIMgr>.S.FindPanel(EngineUI.FloatMessagePanel));
        }

        [Fact]
        public void ScoreFloatMessageMovesToItsTargetAndCloses()
        {
            StartGame();
            Open(UIID.ScoreFloatMsgPanel, "Bonus", 200f);
            Assert.Equal("Bonus", TextAt("ScoreFloatMsgPanel/m_FloatMsgLabel"));
            // With a target height of 200, the message reaches its target and its panel closes
            // within 0.4 s.
            Engine.Run(0.4f);
            Assert.False(IsOpen(UIID.ScoreFloatMsgPanel));

            // Without a target height it stays open.
            Open(UIID.ScoreFloatMsgPanel, "Stay");
            Engine.Run(1);
            Assert.True(IsOpen(UIID.ScoreFloatMsgPanel));
        }

        [Fact]
        public void GuideLeadsANewPlayerThroughTheFirstGuides()
        {
            // Starting as a new player runs the guide. It begins with a hand on ball 0's unlock
            // button and a tip.
            StartGame(true);
            Assert.True(Shown(Row(0, "m_BtnLongConfirm/GuideHand")));
            Assert.Equal("Tap here to unlock your first ball", TextAt("GuideTipsPanel/m_TxtTips"));

            UnlockFirstBall();
            // Finishing the first guide saves guide_1. The ball stays frozen until the player taps
            // jump.
            Assert.Equal(1, PlayerPrefs.GetInt("guide_1"));
            Assert.False(Shown(Row(0, "m_BtnLongConfirm/GuideHand")));
            Assert.True(Shown("GamingPanel/m_GuideBtn"));
            Assert.False(TSingleton<GardenMgr>.S.Pipes[0].ball.GetComponent<Rigidbody2D>().simulated);

            Tap("GamingPanel/m_BtnJump");
            Assert.False(Shown("GamingPanel/m_GuideBtn"));
            Assert.True(TSingleton<GardenMgr>.S.Pipes[0].ball.GetComponent<Rigidbody2D>().simulated);
            // Tapping jump hides the guide button, starts the ball and saves guide_2.
            Assert.Equal(1, PlayerPrefs.GetInt("guide_2"));

            // Short of exps, the free level-up guide points at the free button.
            Assert.True(Shown(Row(0, "m_BtnConfirm/GuideHand")));
            Tap(Row(0, "m_BtnConfirm"));
            // One engine step lets the guide finish after the free level-up, saving guide_3 and
            // closing the tips.
            Engine.Step();
            Assert.Equal(1, Garden.pipeDataList[0].level);
            Assert.Equal(1, PlayerPrefs.GetInt("guide_3"));
            Assert.False(IsOpen(UIID.GuideTipsPanel));
        }

        [Fact]
        public void CommonResourcesArePreloadedAtStart()
        {
            StartGame();
            ResLoader loader = TSingleton<ResHolder>.S.loader;
            Assert.Equal("sound_button_click", SoundButton.defaultClickSound);
            // Loading has finished, with an empty queue, and each listed font and sound is held by
            // name.
            Assert.Empty(loader.m_Queue);
            foreach (string name in new[] { "LTYPEB", "Orbitron Bold", "Orbitron Light", "MyriadPro-Bold", "sound_beng", "sound_unlock", "sound_fire" })
            {
                Assert.True(loader.m_Loaded.ContainsKey(name), name);
            }
        }

        [Fact]
        public void UpgradeRowsShowTheirState()
        {
            StartGame();
            Assert.True(Shown(Row(0, "m_BtnLongConfirm")));
            // At the start, ball 0 costs 0, while ball 1 hides its button behind a question mark
            // priced 500. Boost row 5 is locked and disabled, and row 8 reads Statistics.
            Assert.Equal("0", TextAt(Row(0, "m_BtnTxt")));
            Assert.False(Shown(Row(1, "m_BtnConfirm")));
            Assert.True(Shown(Row(1, "m_QuesMark")));
            Assert.Equal("500", TextAt(Row(1, "m_BtnTxt")));
            Assert.Equal("Locked", TextAt(Row(5, "m_BtnTxt")));
            Assert.True(Shown(Row(5, "m_BtnDisable")));
            Assert.Equal("Statistics", TextAt(Row(8, "m_BtnTxt")));

            UnlockFirstBall();
            PlayerInfoMgr.AddExps(100);
            // Once ball 0 exists and the exps reach 100, its row shows the cost of 50 and level 0,
            // and ball 1's unlock button appears.
            Assert.Equal("50", TextAt(Row(0, "m_BtnTxt")));
            Assert.Equal("Lv.0", TextAt(Row(0, "m_TxtLv")));
            Assert.True(Shown(Row(1, "m_BtnLongConfirm")));

            Garden.powerUsed = 0;
            Engine.Run(1);
            Assert.True(Shown(Row(5, "m_ImgFree")));
            Tap(Row(5, "m_BtnConfirm"));
            Engine.Run(1);
            Assert.True(Shown(Row(5, "m_ImgAd")));
            // After the free use, the row shows the ad icon, the remaining time and a filled bar.
            Assert.Equal(Garden.powerUpTime + "s", TextAt(Row(5, "m_TxtCost")));
            Assert.True(Shown(Row(5, "m_ImgBtnFill")));
        }
    }
}
