namespace BountyStars.Api.State.Quests.Responses
{
    /// <summary>
    /// Progress of one quest objective.
    /// </summary>
    public class QuestObjectivesResponse
    {
        public int Count { get; set; }
        public bool Complete { get; set; }
    }
}
