namespace SydaTia.Game
{
    public enum EventID
    {
        AddNewPipe,
        BuildGuide,
        ClickJump,
        OnCapacityAdd,
        OnCoinsAdd,
        OnMoneyOwnAdd,
        OnUpgradePreview,
        PipeUpdate,
        RefreshSkill,
        StatisticsUpdate,
        UpdateTime,
    }

    /// <summary>
    /// One id for each panel; UIMgr opens the class of the same name.
    /// </summary>
    public enum UIID
    {
        GamingPanel,
        GuideTipsPanel,
        PopMsgPanel,
        StatisticsPanel,
        NewBallPanel,
        GiftPanel,
        RewardPanel,
        SettingPanel,
        RatePanel,
        ScoreFloatMsgPanel,
    }

    public enum ConstType
    {
        SOUND_BENG,
        SOUND_BIG,
        SOUND_BUTTON_CLICK,
        SOUND_ENERGY_GET,
        SOUND_FIRE,
        SOUND_SPEEDUP,
        SOUND_UI_CLICK,
        SOUND_UNLOCK,
        SLOWDOWN_RATE_MAX,
        SLOWDOWN_RATE_MIN,
    }

    /// <summary>
    /// The values are the skill ids that GardenData.AddSkill takes.
    /// </summary>
    public enum SkillType
    {
        AutoJump = 0,
        PowerUp = 1,
        SpeedUp = 2,
        RadiusMax = 3,
    }

    public enum GiftType
    {
        GetEnergy,
        UpgradeAll,
    }

    public enum ButtonType
    {
        Ad,
        Upgrade,
        Capacity,
        Setting,
        Free,
        NoAd,
    }
}
