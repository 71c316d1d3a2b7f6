/*
 * Twelve effect families: from 0 to 9 buffs and additions are even, nerfs and subtraction odd;
 * Cloak 10 and Taunt 11 stand alone.
 */
namespace CMS
{
    public enum StatusEffectFamilyType
    {
        AttackBuff = 0,
        AttackNerf = 1,
        DefenceBuff = 2,
        DefenceNerf = 3,
        ReloadSpeedBuff = 4,
        ReloadSpeedNerf = 5,
        CritChanceBuff = 6,
        CritChanceNerf = 7,
        HealthAdd = 8,
        HealthSubtract = 9,
        Cloak = 0xa,
        Taunt = 0xb
    }
}
