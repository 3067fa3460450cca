/*
 * Kinds of mission goal: building, factory upgrades, and winning levels at tiers 2 or 3.
 */
namespace DorlaRia
{
    public enum MissionType
    {
        MonumentBuild,
        LevelSubAreaWinTier2,
        LevelSubAreaWinTier3,
        FactoryBuild,
        FactoryUpgradeLvl2,
        FactoryUpgradeLvl3,
        ConstructBuilding
    }
}
