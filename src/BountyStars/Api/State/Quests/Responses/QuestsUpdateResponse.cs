using System.Collections.Generic;

namespace BountyStars.Api.State.Quests.Responses
{
    /// <summary>
    /// The quests that a change moved on.
    /// </summary>
    public class QuestsUpdateResponse
    {
        public List<QuestResponse> Quests { get; set; }
    }
}
