/*
 * Lists the instance ids of crew members to delete.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Crew.Requests
{
    public class CrewDeletionRequest
    {
        public List<string> InstanceIdsToDelete { get; set; }
    }
}
