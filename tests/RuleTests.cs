/*
 * Checks the data rules the game rests on: capacity levels stepping through the rate table,
 * clamping at zero, a last play time that only moves forward, the auto-jump total, a ball's
 * landing cycle and a gift with no pipe. Data rules are tested on Data and Garden directly. Only
 * the ball and panel tests call StartGame first.
 */
using System.Collections.Generic;
using Qarth;
using UnityEngine;
using Xunit;

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// The rules the game rests on: saved numbers, timers and the ball's landings.
    /// </summary>
    public class RuleTests : GameTest
    {
        [Fact]
        public void CapLevelWalksTheRateTableAndHoldsFromRateNine()
        {
            GameData data = Data;
            // Starting from level 1, adding 9 reaches level 10, still on rate row 0 with capacity
            // 1650. The final capLevel of 92 is 1 + 9 + 1 + 80 + 1.
            data.AddCapLevel(9);
            Assert.Equal(0, data.rate);
            Assert.Equal("1650", data.strCapacity);

            // Level 11 passes row 0's last level: row 1 starts again from its first level.
            data.AddCapLevel(1);
            Assert.Equal(1, data.rate);
            Assert.Equal("3000", data.strCapacity);

            // Reaching rate 9 stops the walk before the capacity is recomputed.
            data.AddCapLevel(80);
            Assert.Equal(9, data.rate);
            Assert.Equal("3000", data.strCapacity);
            data.AddCapLevel(1);
            // The step after rate 9 is reached is the first to recompute the capacity.
            Assert.Equal("30000000000", data.strCapacity);
            Assert.Equal(92, data.capLevel);
        }

        [Fact]
        public void CoinsMoneyAndExpsNeverGoBelowZero()
        {
            GameData data = Data;
            List<object> gains = new List<object>();
            // Records the first param of every coin event, so the test can check what these
            // changes report.
            TSingleton<EventSystem>.S.Register(EventID.OnCoinsAdd, (key, param) => gains.Add(param[0]));
            // A loss larger than the balance clamps the coins to 0 instead of going negative.
            // Money, added money and exps clamp the same way.
            data.AddGoldCount(-5000);
            Assert.Equal("0", data.strCoins);
            data.AddGoldCount(100);
            Assert.Equal("100", data.GetCoins().ToString());
            data.AddMoneyOwn(-100);
            Assert.Equal("0", data.strMoneyOwn);
            data.AddMoneyAdd(-1);
            Assert.Equal("0", data.strMoneyAdd);
            data.AddExps(-10);
            Assert.Equal("0", data.strExps);
            // Three events arrive, each reporting false as its first param.
            Assert.Equal(new object[] { false, false, false }, gains);
        }

        [Fact]
        public void LastPlayTimeOnlyMovesForward()
        {
            // A smaller value and an unparsable one are both ignored, while a larger value
            // replaces the stored one.
            GameData.LastPlayTimeString = "100";
            GameData.LastPlayTimeString = "50";
            GameData.LastPlayTimeString = "not a time";
            Assert.Equal("100", GameData.LastPlayTimeString);
            GameData.LastPlayTimeString = "200";
            Assert.Equal("200", GameData.LastPlayTimeString);
        }

        [Fact]
        public void AutoJumpTotalCountsAddedTimeAndClearsWhenTheTimeRunsOut()
        {
            GardenData garden = Data.gardenData;
            // The total counts only positive additions: 30 + 20 = 50, while the remaining time is
            // 50 - 10 = 40.
            garden.AddJumpTime(30);
            garden.AddJumpTime(20);
            garden.AddJumpTime(-10);
            Assert.Equal(40, garden.autoJumpTime);
            Assert.Equal(50, garden.GetAutoTotal());
            // Time clamps at 0, and GetAutoTotal then reports 1 instead of 0.
            garden.AddJumpTime(-100);
            Assert.Equal(0, garden.autoJumpTime);
            Assert.Equal(1, garden.GetAutoTotal());
        }

        [Fact]
        public void BallLandsHardThenSoftStopsAndAutoJumpKeepsItGoing()
        {
            StartGame();
            UnlockFirstBall();
            Pipe pipe = TSingleton<GardenMgr>.S.Pipes[0];
            PipeData data = Garden.pipeDataList[0];
            Rigidbody2D body = pipe.ball.GetComponent<Rigidbody2D>();

            // Every fourth hard landing shows the impact face for 1.5 s after the squash.
            RunUntil(() => data.bounces == 4, 5);
            Assert.Equal("game-expression-pengzhuang", pipe.GetFaceSprite.sprite.name);
            Assert.True(Shown("Pipe0/m_Ball/m_GroundTrs/Effect_ground"));
            // The impact face lasts 1.5 s, so 1.7 s later the ball's own face is back.
            Engine.Run(1.7f);
            Assert.Equal("ball_0", pipe.GetFaceSprite.sprite.name);

            // Hard landings alone would stop it within 11; soft ones slow it less.
            RunUntil(() => !body.simulated, 30);
            // More than 11 bounces before stopping shows that soft landings happened too, because
            // hard landings alone would stop the ball within 11.
            Assert.True(data.bounces > 11);
            Assert.Equal(0f, body.velocity.y);

            Garden.AddJumpTime(60);
            TSingleton<GardenMgr>.S.OnSkillEffectCheck(SkillType.AutoJump);
            // Adding auto-jump time and running the check relaunches the stopped ball upward, and
            // it keeps moving for the next 30 s.
            Assert.True(body.velocity.y > 0);
            Engine.Run(30);
            Assert.True(body.simulated);
        }

        [Fact]
        public void GiftWithNoPipeIsEnergy()
        {
            StartGame();
            // With no pipe at all, the gift panel offers only energy.
            Open(UIID.GiftPanel, GiftType.UpgradeAll);
            Assert.True(Shown("GiftPanel/m_EnergyGet"));
            Assert.False(Shown("GiftPanel/m_LevelUpGet"));
        }
    }
}
