/*
 * Returns one crew ability as its ability type and a string.
 */
namespace BountyStars.Api.State.Crew.Responses
{
    public class CrewAbilityResponse
    {
        public CrewAbilityType Type { get; set; }
        public string Ability { get; set; }
    }
}
