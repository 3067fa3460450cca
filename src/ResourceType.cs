namespace DorlaRia
{
    /// <summary>
    /// Soft currencies are the values 101–109 (see API.SoftCurrency); every other member lies
    /// outside that range. The pre-level screen's tier rewards are the values 100–110
    /// (PregameRewardsPanel): the soft currencies and honeycomb (MidCurrency).
    /// </summary>
    public enum ResourceType
    {
        None = 0,
        HardCurrency = 1,
        Lives = 3,
        UnlimitedLives = 4,
        SwapBoost = 5,
        MeteorBoost = 6,
        GrowBoost = 7,
        SoftCurrency = 100,
        SoftCurrencyA = 101,
        SoftCurrencyB = 102,
        SoftCurrencyC = 103,
        SoftCurrencyW2A = 104,
        SoftCurrencyW2B = 105,
        SoftCurrencyW2C = 106,
        SoftCurrencyK = 109,
        MidCurrency = 110
    }
}
