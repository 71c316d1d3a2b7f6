/*
 * Returns the instance ids of the crew members that were deleted.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Crew.Responses
{
    public class CrewDeletionResponse
    {
        public List<string> InstanceIdsDeleted { get; set; }
    }
}
