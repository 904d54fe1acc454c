/*
 * Names the kinds of stat the UI can show, from combat values such as range and damage to
 * resource, population and troop capacities.
 */
namespace Ixnovio.Mobile.UI
{
    public enum StatTypeEnum
    {
        HitPoints,
        Range,
        DamagePerShot,
        TimePerShot,
        SplashRadius,
        GoldCapacity,
        WoodCapacity,
        StoneCapacity,
        ScholarCapacity,
        CitizenCapacity,
        TroopCapacity,
        TroopLevelMax
    }
}
