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
        static List<TDBall> s_Data;

        public static TDBall GetData(int id)
        {
            if (s_Data == null)
            {
                s_Data = TableLoader.Load<List<TDBall>>("ball");
            }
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
        static List<TDBallUpgrade> s_Data;

        public static Dictionary<int, TDBallUpgrade> GetTypeUpgrades(int ballId)
        {
            if (s_Data == null)
            {
                s_Data = TableLoader.Load<List<TDBallUpgrade>>("ballupgrade");
            }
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
        static List<TDCapacityupgrade> s_Data;

        public static TDCapacityupgrade GetData(int rate)
        {
            if (s_Data == null)
            {
                s_Data = TableLoader.Load<List<TDCapacityupgrade>>("capacityupgrade");
            }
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
        static List<TDUpgradeItems> s_Data;

        public static List<TDUpgradeItems> dataList
        {
            get
            {
                if (s_Data == null)
                {
                    s_Data = TableLoader.Load<List<TDUpgradeItems>>("upgradeitems");
                }
                return s_Data;
            }
        }
    }
}
