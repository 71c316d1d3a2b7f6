/*
 * Sets a single value, the level, when editing a crew member.
 */
namespace BountyStars.Api.State.Crew.Requests
{
    public class CrewEditRequest
    {
        public int Level { get; set; }
    }
}
