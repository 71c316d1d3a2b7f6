namespace BountyStars.Api.State.Quests.Responses
{
    /// <summary>
    /// The quests that a change moved on.
    /// </summary>
    public class QuestsUpdateResponse
    {
    }
}
