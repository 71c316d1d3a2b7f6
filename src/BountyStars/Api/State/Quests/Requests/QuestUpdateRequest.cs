/*
 * Request carrying one cumulative count, exposed as a public int field rather than a property.
 */
namespace BountyStars.Api.State.Quests.Requests
{
    public class QuestUpdateRequest
    {
        public int CumulativeCountQuantity;
    }
}
