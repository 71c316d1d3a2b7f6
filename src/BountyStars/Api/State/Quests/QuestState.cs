/*
 * Quest states: Unknown is explicitly 0, then Incomplete, Complete and Collected are 1 to 3.
 */
namespace BountyStars.Api.State.Quests
{
    public enum QuestState
    {
        Unknown = 0,
        Incomplete,
        Complete,
        Collected
    }
}
