/*
 * Reports a bounty reward as currency amounts, jumps and intel, lists of content ids for crew,
 * items, schematics and ships, plus full temporary crew members.
 */
using System.Collections.Generic;

namespace BountyStars.Api.State.Bounties.Responses
{
    public class BountyRewardResponse
    {
        public int SoftCurrency { get; set; }
        public int LootSaveCurrency { get; set; }
        public int CampaignCurrency { get; set; }
        /// <summary>
        /// Named CrewMembers here where the request form uses Crew; the request form also has no
        /// temporary crew list.
        /// </summary>
        public List<string> CrewMembers { get; set; }
        public List<string> EvolutionItems { get; set; }
        public List<string> XpItems { get; set; }
        public List<string> Schematics { get; set; }
        public List<string> SchematicsGolden { get; set; }
        public List<string> Ships { get; set; }
        public List<TemporaryCrewMemberResponse> TemporaryCrewMembers { get; set; }
        public int Jumps { get; set; }
        public int Intel { get; set; }
    }
}
