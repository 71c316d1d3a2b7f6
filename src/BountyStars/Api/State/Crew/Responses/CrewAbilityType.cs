/*
 * Two ability types with explicit values, Crew 0 and Ship 1.
 */
namespace BountyStars.Api.State.Crew.Responses
{
    public enum CrewAbilityType
    {
        Crew = 0,
        Ship = 1
    }
}
