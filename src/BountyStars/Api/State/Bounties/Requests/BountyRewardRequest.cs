/*
 * Holds a bounty step's reward as currency amounts, jump and intel counts, and lists of content
 * ids for crew, evolution items, xp items, schematics, golden schematics and ships.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Requests
{
    public class BountyRewardRequest
    {
        /// <summary>
        /// All six lists start empty, so code reading a reward needs no null check for a list that
        /// is never assigned.
        /// </summary>
        public BountyRewardRequest()
        {
            Crew = new List<string>();
            EvolutionItems = new List<string>();
            XpItems = new List<string>();
            Schematics = new List<string>();
            SchematicsGolden = new List<string>();
            Ships = new List<string>();
        }

        public int SoftCurrency { get; set; }
        public int LootSaveCurrency { get; set; }
        public int CampaignCurrency { get; set; }
        public List<string> Crew { get; set; }
        public List<string> EvolutionItems { get; set; }
        public List<string> XpItems { get; set; }
        public List<string> Schematics { get; set; }
        public List<string> SchematicsGolden { get; set; }
        public List<string> Ships { get; set; }
        public int Jumps { get; set; }
        public int Intel { get; set; }
    }
}
