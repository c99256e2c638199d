using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// A ball row: the next locked ball is unlocked for its price, an unlocked ball levels up for
    /// exps, or for a rewarded ad when the exps fall short.
    /// </summary>
    public class BallUpgradeHandler : UpgradeHandler
    {
        /// <summary>
        /// price × (1 + upPrice)^level; the first ball is free while there is no pipe.
        /// </summary>
        public static BigInteger GetCost(int id)
        {
            GardenData garden = DataClassHandler<GameData>.data.gardenData;
            PipeData pipe = garden.GetItem(id);
            if (id == 0 && garden.pipeDataList.Count == 0)
            {
                return 0;
            }
            TDBall ball = TDBallTable.GetData(id);
            double powNumber = UnityExtensions.GetPowNumber(1f + ball.upPrice, pipe == null ? 0 : pipe.level);
            return new BigInteger((powNumber * Helper.String2Double(ball.price)).ToString("#0"));
        }

        public override void OnUpgradeClick(int index)
        {
            base.OnUpgradeClick(index);
            TSingleton<UpgradeHandlerMgr>.S.GetLastBtnClick = index;
            GardenData garden = DataClassHandler<GameData>.data.gardenData;
            BigInteger cost = GetCost(index);
            bool canPay = cost <= DataClassHandler<GameData>.data.GetExps();
            if (garden.GetItem(index) == null)
            {
                // Only the next ball unlocks, once, while its panel plays.
                if (index != garden.pipeDataList.Count || !canPay || TMonoSingleton<UIMgr>.S.FindPanel(UIID.NewBallPanel) != null)
                {
                    return;
                }
                PlayerInfoMgr.AddExps(0 - cost);
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString(ConstType.SOUND_UNLOCK));
                System.Action addPipe = () => TSingleton<GardenMgr>.S.AddPipe(index);
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.NewBallPanel, addPipe);
                return;
            }
            if (canPay)
            {
                PlayerInfoMgr.AddExps(0 - cost);
                TSingleton<GardenMgr>.S.AddLevel(index, 1);
            }
            else if (TSingleton<UpgradeHandlerMgr>.S.CanFreeLevelUp(index) && UnityExtensions.CheckAdReady("Reward0", "ShopReward"))
            {
                UnityExtensions.ClickRewardBonus("FreeLevelUp", (isShowSuccess, isRewardSuccess, rewardID) =>
                {
                    if (isShowSuccess && isRewardSuccess)
                    {
                        TSingleton<GardenMgr>.S.AddLevel(index, 1);
                    }
                });
            }
        }
    }
}
