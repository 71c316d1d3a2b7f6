using System.Collections.Generic;

namespace BountyStars.Api.State.Users.Responses
{
    /// <summary>
    /// The user's starter packs: the one on offer now (null when none) and those waiting their
    /// turn.
    /// </summary>
    public class StarterPackResponse
    {
        public CurrentStarterPackResponse CurrentStarterPack { get; set; }
        public List<QueuedStarterPackResponse> QueuedStarterPacks { get; set; }
    }
}
