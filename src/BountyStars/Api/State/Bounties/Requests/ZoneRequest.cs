/*
 * Groups a set of node ids into a zone with a type and a list of theme ids.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class ZoneRequest
    {
        public List<int> NodeIds { get; set; }

        public string ZoneType { get; set; }

        public List<string> ThemeIds { get; set; }
    }
}
