/*
 * Two expiry timings: after seconds (0) or after turns (1).
 */
namespace CMS
{
    public enum StatusEffectExpiryTimingType
    {
        AfterXSeconds = 0x0,
        AfterXTurns = 0x1,        
    }
}
