/*
 * Three status effect application timings with explicit values 0 to 2.
 */
namespace CMS
{
    public enum StatusEffectApplicationTimingType
    {
        Immediate = 0x0,
        EveryXSeconds = 0x1,
        EveryTurn = 0x2,
    }
}
