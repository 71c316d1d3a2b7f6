/*
 * Returns a crew member's instance and content ids, level, xp, xp needed for the next level, and
 * abilities.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Crew.Responses
{
    public class CrewResponse
    {
        public string InstanceId { get; set; }
        public string ContentId { get; set; }
        public int Level { get; set; }
        public int Xp { get; set; }
        public int XpToNextLevel { get; set; }
        public IEnumerable<CrewAbilityResponse> Abilities { get; set; }
    }
}
