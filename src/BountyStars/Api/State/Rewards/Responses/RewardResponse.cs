namespace BountyStars.Api.State.Rewards.Responses
{
    /// <summary>
    /// A reward the server handed out (bounty, rank, gacha or cheat reward).
    /// </summary>
    public class RewardResponse
    {
    }
}
