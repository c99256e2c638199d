using System.Collections.Generic;
using Qarth;

namespace SydaTia.Game
{
    public class TDBall
    {
        public int id;
        public string icon;
        public string unlockIcon;
        public string price;
        public float upPrice;
    }

    public static class TDBallTable
    {
        static readonly List<TDBall> s_Data = TableLoader.Load<List<TDBall>>("ball");

        public static TDBall GetData(int id)
        {
            return s_Data.Find(b => b.id == id);
        }
    }

    /// <summary>
    /// Type 0 is height: initData the distance, upData added every ten levels, limitData the cap.
    /// Type 1 is score: initData the base score, upData the growth a level.
    /// </summary>
    public class TDBallUpgrade
    {
        public int ballId;
        public int type;
        public string initData;
        public float upData;
        public float limitData;
    }

    public static class TDBallUpgradeTable
    {
        static readonly List<TDBallUpgrade> s_Data = TableLoader.Load<List<TDBallUpgrade>>("ballupgrade");

        public static Dictionary<int, TDBallUpgrade> GetTypeUpgrades(int ballId)
        {
            Dictionary<int, TDBallUpgrade> upgrades = new Dictionary<int, TDBallUpgrade>();
            foreach (TDBallUpgrade row in s_Data.FindAll(r => r.ballId == ballId))
            {
                upgrades[row.type] = row;
            }
            return upgrades;
        }
    }

    /// <summary>
    /// One row a rate, 0 to 9; capLevel is the last level the row covers.
    /// </summary>
    public class TDCapacityupgrade
    {
        public int capLevel;
        public string initCapacity;
        public float upFirst;
        public float upData;
        public string upMoney;
    }

    public static class TDCapacityupgradeTable
    {
        static readonly List<TDCapacityupgrade> s_Data = TableLoader.Load<List<TDCapacityupgrade>>("capacityupgrade");

        public static TDCapacityupgrade GetData(int rate)
        {
            return s_Data[rate];
        }
    }

    /// <summary>
    /// A row of the upgrade list; handler names the UpgradeHandler class that runs it.
    /// </summary>
    public class TDUpgradeItems
    {
        public string keyName;
        public int second;
        public string buttonUpdater;
        public string icon;
        public string handler;
    }

    public static class TDUpgradeItemsTable
    {
        public static readonly List<TDUpgradeItems> dataList = TableLoader.Load<List<TDUpgradeItems>>("upgradeitems");
    }
}
