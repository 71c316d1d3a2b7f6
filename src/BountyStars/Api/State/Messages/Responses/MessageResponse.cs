/*
 * Describes one message and what comes with it: text with a parameter map, three currency amounts,
 * string collections of crew, ships, items and schematics, and an expiry time.
 */
using System;
using System.Collections.Generic;

namespace BountyStars.Api.State.Messages.Responses
{
    public class MessageResponse
    {
        public string Id { get; set; }

        public string MessageText { get; set; }

        public Dictionary<string, string> MessageTextParameters { get; set; }

        public int SoftCurrency { get; set; }

        public int HardCurrency { get; set; }

        public int LootSaveCurrency { get; set; }

        /// <summary>
        /// The collections here are IEnumerable rather than List, so any sequence can be assigned.
        /// </summary>
        public IEnumerable<string> Crew { get; set; }

        public IEnumerable<string> Ships { get; set; }

        public IEnumerable<string> EvolutionItems { get; set; }

        public IEnumerable<string> XpItems { get; set; }

        public IEnumerable<string> Schematics { get; set; }

        public IEnumerable<string> SchematicsGolden { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the offset with the expiry, unlike the DateTime used in
        /// IdentityResponse.
        /// </summary>
        public DateTimeOffset Expires { get; set; }
    }
}
