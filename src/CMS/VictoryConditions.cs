/*
 * Five victory conditions, DestroyAllShips as 0 through Waves as 4.
 */
namespace CMS
{
    public enum VictoryConditions
    {
        DestroyAllShips,
        DestroyTargets,
        DestroyXShips,
        SurviveXTurns,
        Waves
    }
}
