using System;
using System.Collections.Generic;

namespace BountyStars.Api.State.Quests.Responses
{
    /// <summary>
    /// One of the user's quests: its content id, progress state and each objective's progress keyed
    /// by objective content id.
    /// </summary>
    public class QuestResponse
    {
        public string ContentId { get; set; }
        public QuestState State { get; set; }
        public DateTimeOffset CompletedOn { get; set; }
        public Dictionary<string, QuestObjectivesResponse> Objectives { get; set; }
    }
}
