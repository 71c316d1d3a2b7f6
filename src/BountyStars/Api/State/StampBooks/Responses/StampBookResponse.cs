using System;
using System.Collections.Generic;

namespace BountyStars.Api.State.StampBooks.Responses
{
    /// <summary>
    /// The user's place in a daily stamp book: the day reached, when a stamp was last collected and
    /// the rewards collected so far, keyed by day.
    /// </summary>
    public class StampBookResponse
    {
        public string StampBookId { get; set; }
        public int DateReached { get; set; }
        public DateTimeOffset LastCollected { get; set; }
        public Dictionary<int, StampBookRewardResponse> CollectedRewards { get; set; }
    }
}
