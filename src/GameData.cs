/*
 * Keeps the saved player progress: gold, experience, the experience threshold and two money
 * counters, each serialized as a decimal string with a private BigInteger cache that is parsed
 * lazily or on load. Each change writes the cache back into its string and calls SetDataDirty so
 * PlayerInfoMgr's recorder can see it. AddExps turns overflowing experience into threshold levels,
 * and AddCapLevel recomputes the threshold from TDCapacityupgradeTable rows chosen by rate.
 * GardenData holds skill timers, unlocked skills and the pipe list with a dictionary built over
 * it. PipeData holds each pipe's level, bounce count and total energy.
 */
using System.Collections.Generic;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
public class GameData: IDataClass
{
    /// <summary>
    /// Stays null until GetCoins, InitWithEmptyData or AddGoldCount parses strCoins.
    /// </summary>
    private BigInteger m_GoldCount;
    public string strCoins;//金币
    public int grade;
    //-----经验值---------
    public string strExps;
    private BigInteger m_Exps;
    public int totalTime;



    /// <summary>
    /// Experience needed for the next capLevel. It defaults to "300".
    /// </summary>
    public string strCapacity;//经验值阈值
    private BigInteger m_Capacity;
    public GardenData gardenData;
    //-----重新通货---------------
    public string strMoneyAdd;
    private BigInteger m_MoneyAdd;
    public string strMoneyOwn;
    private BigInteger m_MoneyOwn;

    public int capLevel;//经验值阈值等级
    /// <summary>
    /// Row index into TDCapacityupgradeTable. At 9 or more, the threshold stays fixed.
    /// </summary>
    public int rate;//倍率表

    public GameData()
    {
        // Registers the recorder so SetDataDirty calls are reported.
        SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
    }

    /// <summary>
    /// 玩家上次游戏的时间点
    /// </summary>
    public static string LastPlayTimeString
    {
        get { return PlayerPrefs.GetString("LastPlayTime", string.Empty); }
        set
        {
            // A new time is stored only when none is stored yet or it parses to a larger long.
            // Example: with "100" stored, setting "90" is ignored. A value that does not parse
            // counts as 0.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LastPlayTime", string.Empty)))
            {
                long oldT = 0, newT = 0;
                long.TryParse(PlayerPrefs.GetString("LastPlayTime"), out oldT);
                long.TryParse(value, out newT);
                if (newT > oldT)
                    PlayerPrefs.SetString("LastPlayTime", value);
            }
            else
                PlayerPrefs.SetString("LastPlayTime", value);
        }
    }
    public BigInteger GetCoins()
    {
        if(m_GoldCount==null)
        {
            m_GoldCount = new BigInteger(strCoins);
        }
        return m_GoldCount;
    }
    /// <summary>
    /// Keeps any non-empty strings and fills the empty ones with defaults. gardenData is always
    /// replaced and totalTime is always zeroed. capLevel becomes at least 1 and a negative rate
    /// becomes 0.
    /// </summary>
    public override void InitWithEmptyData()
    {
        if (string.IsNullOrEmpty(strCoins))
        {
            strCoins = "1000";
            Log.i("new data");
        }
        
        m_GoldCount = new BigInteger(strCoins);
        gardenData = new GardenData();
        if (string.IsNullOrEmpty(strExps))
        {
            strExps = "0";
        }
        m_Exps = new BigInteger(strExps);
        if (string.IsNullOrEmpty(strCapacity))
        {
            strCapacity = "300";
        }
        if (string.IsNullOrEmpty(strMoneyAdd))
        {
            strMoneyAdd = "0";
        }
        if (string.IsNullOrEmpty(strMoneyOwn))
        {
            strMoneyOwn = "50";
        }
        if(capLevel<=0)
        {
            capLevel = 1;
        }
        if (rate <= 0)
        {
            rate = 0;
        }
        totalTime = 0;
        m_Capacity = new BigInteger(strCapacity);
    }
    public override void OnDataLoadFinish()
    {
        // After loading, fills empty money strings, attaches the recorder to garden data, parses
        // experience and threshold, and loads each pipe's energy total.
        if (string.IsNullOrEmpty(strMoneyAdd))
        {
            strMoneyAdd = "0";
        }
        if (string.IsNullOrEmpty(strMoneyOwn))
        {
            strMoneyOwn = "50";
        }
        gardenData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        m_Exps = new BigInteger(strExps);
        m_Capacity = new BigInteger(strCapacity);
        if (gardenData.pipeDataList != null)
        {
            for (int i = 0; i < gardenData.pipeDataList.Count; i++)
            {
                gardenData.pipeDataList[i].InitTotal();
            }
        }
    }

    public void ResetData()
    {
        // Clears garden dirty state before InitWithEmptyData replaces gardenData with a new one.
        gardenData.ResetDataDirty();
        InitWithEmptyData();
    }
    /// <summary>
    /// 增加金币数量
    /// </summary>
    /// <param name="count"></param>
    public void AddGoldCount(BigInteger count)
    {
        // Loads the cache from strCoins so the addition starts from the stored value.
        GetCoins();
        m_GoldCount += count;
        // Spending more than is owned leaves 0, not a negative balance.
        if (m_GoldCount < 0)
        {
            m_GoldCount = 0;
        }
        strCoins = m_GoldCount.ToString();
        SetDataDirty();
    }

    public int GetRate
    {
        get
        {
            return rate;
        }
    }

    public void AddTotalTime()
    {
        totalTime+=1;
        SetDataDirty();
    }
    /// <summary>
    /// 获取当前经验值
    /// </summary>
    /// <returns></returns>
    public BigInteger GetExps()
    {
        if(m_Exps==null)
        {
            m_Exps = new BigInteger(strExps);
        }
        return m_Exps;
    }
    /// <summary>
    /// 增加经验值
    /// </summary>
    /// <param name="exps"></param>
    public void AddExps(BigInteger exps)
    {
        // Uses m_Exps directly, so it relies on the cache set by InitWithEmptyData or
        // OnDataLoadFinish.
        m_Exps += exps;
        if (m_Exps < 0)
        {
            m_Exps = 0;
        }
        // Each level-up changes m_Capacity, so the next pass compares with the new threshold.
        // Example: threshold 300, experience 650 leaves 350 after one level, and the loop stops if
        // the new threshold is 600. Experience exactly equal to the threshold does not level up.
        while (m_Exps>m_Capacity)
        {
            
            m_Exps -= m_Capacity;
            AddCapLevel(1);
        }
        strExps = m_Exps.ToString();
        SetDataDirty();
        // The flag tells listeners whether the change was a gain.
        TSingleton<EventSystem>.S.Send(EventID.OnCoinsAdd, exps>0);
    }
    /// <summary>
    /// 获取经验值阈值
    /// </summary>
    /// <returns></returns>
    public BigInteger GetCapacity()
    {
        if(m_Capacity==null)
        {
            m_Capacity = new BigInteger(strCapacity);
        }
        return m_Capacity;
    }

    /// <summary>
    /// 增加经验值阈值
    /// </summary>
    public void AddCapacity(BigInteger count)
    {
        // Not clamped, so a negative count lowers the threshold.
        m_Capacity += count;
        strCapacity = m_Capacity.ToString();
        TSingleton<EventSystem>.S.Send(EventID.OnCapacityAdd);
        SetDataDirty();
    }

    public int GetCapLevel
    {
        get 
        {
            return capLevel;
        }
    }
    public void AddCapLevel(int level)
    {
        capLevel += level;
        int levelInRow = 0;
        // Once rate reaches 9, the threshold is always the initCapacity of row rate − 1.
        if (rate >= 9)
        {
            TDCapacityupgrade lastRow = TDCapacityupgradeTable.GetData(rate - 1);
            m_Capacity = new BigInteger(Helper.String2Double(lastRow.initCapacity).ToString("#0"));
            strCapacity = m_Capacity.ToString();
            TSingleton<EventSystem>.S.Send(EventID.OnCapacityAdd);
            SetDataDirty();
            return;
        }
        
        
        TDCapacityupgrade data = TDCapacityupgradeTable.GetData(rate);
        // Moves to later rows while capLevel is past the current row's capLevel. Example: at rate
        // 0 with row 0 ending at 10, capLevel 11 moves to rate 1, giving a levelInRow of 1.
        // Reaching 9 returns without a new threshold, and the next call takes the branch above.
        while (capLevel>data.capLevel)
        {

            rate++;
            if (rate >= 9)
            {
                return;
            }
            data = TDCapacityupgradeTable.GetData(rate);

        }
        if (rate <= 0)
        {
            levelInRow = capLevel;
        }
        else
        {
            // The level is counted from the end of the previous row. At rate 0 it is counted from
            // zero.
            levelInRow = capLevel - TDCapacityupgradeTable.GetData(rate - 1).capLevel;
        }
        
        // Example: initCapacity "300", upFirst 1, upData 0.5, levelInRow 3 gives 300*(1+2*0.5) =
        // 600. The result is rounded to a whole number.
        m_Capacity = new BigInteger((Helper.String2Double(data.initCapacity) * (data.upFirst + (levelInRow - 1) * data.upData)).ToString("#0"));
        strCapacity = m_Capacity.ToString();
        TSingleton<EventSystem>.S.Send(EventID.OnCapacityAdd);
        SetDataDirty();
    }

    /// <summary>
    /// 获取再生点
    /// </summary>
    /// <returns></returns>
    public BigInteger GetMoneyAdd()
    {
        if (m_MoneyAdd == null)
        {
            m_MoneyAdd = new BigInteger(strMoneyAdd);
        }
        return m_MoneyAdd;
    }
    /// <summary>
    /// 增加再生点
    /// </summary>
    /// <param name="addmoney"></param>
    public void AddMoneyAdd(BigInteger addmoney)
    {
        // Loads the cache so the addition starts from the saved value.
        GetMoneyAdd();
        m_MoneyAdd += addmoney;
        if (m_MoneyAdd <= 0)
        {
            m_MoneyAdd = 0;
        }
        strMoneyAdd = m_MoneyAdd.ToString();
        // Both money adds send OnCoinsAdd. AddMoneyOwn also sends OnMoneyOwnAdd.
        TSingleton<EventSystem>.S.Send(EventID.OnCoinsAdd, addmoney > 0);
        SetDataDirty();
    }
    /// <summary>
    /// 获取拥有的货币
    /// </summary>
    /// <returns></returns>
    public BigInteger GetMoneyOwn()
    {
        if (m_MoneyOwn == null)
        {
            m_MoneyOwn = new BigInteger(strMoneyOwn);
        }
        return m_MoneyOwn;
    }
    /// <summary>
    /// 增加拥有的货币
    /// </summary>
    /// <param name="addmoney"></param>
    public void AddMoneyOwn(BigInteger addmoney)
    {
        GetMoneyOwn();
        m_MoneyOwn += addmoney;
        if (m_MoneyOwn <= 0)
        {
            m_MoneyOwn = 0;
        }
        strMoneyOwn = m_MoneyOwn.ToString();
        TSingleton<EventSystem>.S.Send(EventID.OnCoinsAdd, addmoney > 0);
        TSingleton<EventSystem>.S.Send(EventID.OnMoneyOwnAdd);
        SetDataDirty();
    }
}
public class GardenData : DataDirtyHandler
{
    /// <summary>
    /// These start at -1. PipeData sets them to 0 when the matching skill unlocks.
    /// </summary>
    public int autoUsed =-1;
    public int powerUsed = -1;
    public int speedUpUsed = -1;
    public int radiusMaxUsed = -1;
    public int autoJumpTime;
    public int autoJumpTimeTotal;
    public int powerUpTime;
    public int speedUpTime;
    public int radiusMaxTime;
    public List<int> skillNums;
    public List<PipeData> pipeDataList;
    Dictionary<int, PipeData> m_DicPipeData = null;
    /// <summary>
    /// Negative times count down. Reaching zero clears both the current time and the total.
    /// Positive additions also raise the total. Example: +60, then −20, then −40 gives 60/60, then
    /// 40/60, then 0/0.
    /// </summary>
    public int AddJumpTime(int time)
    {
        autoJumpTime += time;
        if (autoJumpTime <= 0)
        {
            autoJumpTime = 0;
            autoJumpTimeTotal = 0;
        }
        if (time > 0)
        {
            autoJumpTimeTotal += time;
        }
        SetDataDirty();
        
        return autoJumpTime;

    }
    /// <summary>
    /// 获取计时器的总时间
    /// </summary>
    /// <returns></returns>
    public int GetAutoTotal()
    {
        // Never returns 0, so a ratio against the total stays defined.
        return autoJumpTimeTotal == 0 ? 1 : autoJumpTimeTotal;
    }

    /// <summary>
    /// Like the other two timers, it clamps at zero and keeps no total.
    /// </summary>
    public int AddPowerUpTime(int time)
    {
        powerUpTime += time;
        if (powerUpTime <= 0)
        {
            powerUpTime = 0;
        }
        SetDataDirty();
        return powerUpTime;
    }

    public int AddSpeedUpTime(int time)
    {
        speedUpTime += time;
        if (speedUpTime <= 0)
        {
            speedUpTime = 0;
        }
        SetDataDirty();
        return speedUpTime;

    }
    public int AddRadiusMaxTime(int time)
    {
        radiusMaxTime += time;
        if (radiusMaxTime <= 0)
        {
            radiusMaxTime = 0;
        }
        SetDataDirty();
        return radiusMaxTime;

    }
    

    public Dictionary<int,PipeData> GetMap()
    {
        // Built once from the list, attaching the recorder to each pipe. A duplicate id in the
        // list throws at Add. Later list changes show up here only through InitItem.
        if(m_DicPipeData==null)
        {
            m_DicPipeData = new Dictionary<int, PipeData>();
            if (pipeDataList == null)
            {
                pipeDataList = new List<PipeData>();
            }
            else
            {
                for(int i=0;i<pipeDataList.Count;i++)
                {
                    pipeDataList[i].SetDirtyRecorder(m_Recorder);
                    m_DicPipeData.Add(pipeDataList[i].id, pipeDataList[i]);
                }
            }
        }
        return m_DicPipeData;
    }

    public int GetSkillNum()
    {
        // Creates the list on first use and marks the data dirty.
        if (skillNums == null)
        {
            skillNums = new List<int>();
            SetDataDirty();
        }
            
        return skillNums.Count;
    }


    public PipeData GetItem(int id)
    {
        PipeData data = null;
        // The map stays null until GetMap runs. An unknown id returns null.
        m_DicPipeData.TryGetValue(id, out data);
        return data;
    }

    public PipeData InitItem(int itemId)
    {
        PipeData data = new PipeData(itemId);
        // GetMap builds the map from the list, creating it when null, before the new pipe joins
        // both. Adding an id already present throws.
        GetMap().Add(itemId, data);
        pipeDataList.Add(data);
        data.SetDirtyRecorder(m_Recorder);
        SetDataDirty();
        return data;
    }
    public void AddSkill(int id)
    {
        // Needs skillNums to exist, for example through GetSkillNum. Duplicates are not rejected.
        skillNums.Add(id);
        TSingleton<EventSystem>.S.Send(EventID.RefreshSkill,id);
        SetDataDirty();
    }
}
public class PipeData : DataDirtyHandler
{
    public int id;
    public int level;
    public int bounces ;//累计弹跳次数
    public string strTotalEnergy;
    private BigInteger totalEnergy;
    public PipeData()
    {

    }
    /// <summary>
    /// Reads the loaded GameData and the GamingPanel, so both must exist before a pipe is created.
    /// </summary>
    public PipeData(int itemId)
    {
        id = itemId;
        level = 0;
        bounces = 0;
        strTotalEnergy = "0";
        totalEnergy = new BigInteger(strTotalEnergy);
        // Pipes 1, 2 and 3 show their skill unlock effect while the skill's flag is below 0. The
        // flag becomes 0 only when the callback runs.
        if(id==1&& DataClassHandler<GameData>.data.gardenData.powerUsed<0)
        {
            (TMonoSingleton<UIMgr>.S.FindPanel<UIID>(UIID.GamingPanel) as GamingPanel).ShowSkillEffect(SkillType.PowerUp, () =>
            {
                DataClassHandler<GameData>.data.gardenData.AddSkill(1);
                DataClassHandler<GameData>.data.gardenData.powerUsed = 0;
            });

        }
        if (id == 2 && DataClassHandler<GameData>.data.gardenData.speedUpUsed < 0)
        {
            (TMonoSingleton<UIMgr>.S.FindPanel<UIID>(UIID.GamingPanel) as GamingPanel).ShowSkillEffect(SkillType.SpeedUp, () =>
            {
                DataClassHandler<GameData>.data.gardenData.AddSkill(2);
                DataClassHandler<GameData>.data.gardenData.speedUpUsed = 0;
            });

        }
        if (id == 3 && DataClassHandler<GameData>.data.gardenData.radiusMaxUsed < 0)
        {
            (TMonoSingleton<UIMgr>.S.FindPanel<UIID>(UIID.GamingPanel) as GamingPanel).ShowSkillEffect(SkillType.RadiusMax, () =>
            {
                DataClassHandler<GameData>.data.gardenData.AddSkill(3);
                DataClassHandler<GameData>.data.gardenData.radiusMaxUsed = 0;
            });
        }
        SetDataDirty();
    }
    public void AddLevel(int levelNum)
    {
        level+=levelNum;
        // The first time pipe 0 goes above level 5, auto-jump is marked as unlocked. Example:
        // level 5 plus 1 triggers it.
        if(level>5 && DataClassHandler<GameData>.data.gardenData.autoUsed <0&&id==0)
        {
            DataClassHandler<GameData>.data.gardenData.autoUsed = 0;
        }
        SetDataDirty();
    }
    public void AddBounces()
    {
        bounces += 1;
        SetDataDirty();
    }
    public void AddEnergy(BigInteger energy)
    {
        // Adds energy only, with no bounce count and no event.
        totalEnergy += energy;
        strTotalEnergy = totalEnergy.ToString();
        SetDataDirty();
    }
    /// <summary>
    /// 初始化累计
    /// </summary>
    public void InitTotal()
    {
        // Parses the saved total once after loading. The constructor already sets it for new
        // pipes.
        if (totalEnergy==null)
        {
            totalEnergy = new BigInteger(strTotalEnergy);
        }
    }
    /// <summary>
    /// 添加统计数据
    /// </summary>
    /// <param name="energy"></param>
    public void AddStatistics(BigInteger energy)
	{
        // Called once per scoring bounce. It adds energy, counts the bounce and sends
        // StatisticsUpdate.
        totalEnergy += energy;
        strTotalEnergy = totalEnergy.ToString();
        bounces += 1;
        SetDataDirty();
        TSingleton<EventSystem>.S.Send(EventID.StatisticsUpdate);
    }
}
}
