/*
 * Describes a gift as amounts of three currencies and lists of content ids for EvoItems, xp items,
 * schematics, golden schematics, ships and crew members.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Gifting.Request
{
    public class GiftRequest
    {
        /// <summary>
        /// All six lists start empty, so a gift that gives only currency still has non-null lists.
        /// </summary>
        public GiftRequest()
        {
            GoldenSchematics = new List<string>();
            Schematics = new List<string>();
            XpItems = new List<string>();
            EvoItems = new List<string>();
            Ships = new List<string>();
            CrewMembers = new List<string>();
        }

        /// <summary>
        /// HardCurrency appears here but not in the bounty reward request, which carries
        /// CampaignCurrency instead.
        /// </summary>
        public int HardCurrency { get; set; }
        public int SoftCurrency { get; set; }
        public int LootSaveCurrency { get; set; }
        public List<string> EvoItems { get; set; }
        public List<string> XpItems { get; set; }
        public List<string> Schematics { get; set; }
        public List<string> GoldenSchematics { get; set; }
        public List<string> Ships { get; set; }
        public List<string> CrewMembers { get; set; }
    }
}
