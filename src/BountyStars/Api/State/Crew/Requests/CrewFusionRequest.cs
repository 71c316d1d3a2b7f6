/*
 * Carries two string lists for a crew fusion: crew to fuse and xp items.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Crew.Requests
{
    public class CrewFusionRequest
    {
        public List<string> CrewFusionList { get; set; }
        public List<string> XpItemList { get; set; }
    }    
}
