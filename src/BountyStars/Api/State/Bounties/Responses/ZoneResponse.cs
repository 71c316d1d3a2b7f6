/*
 * Returns a zone as its node ids, a zone type and a list of theme ids.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Responses
{
    public class ZoneResponse
    {
        public List<int> NodeIds { get; set; }

        public string ZoneType { get; set; }

        public List<string> ThemeIds { get; set; }
    }
}
