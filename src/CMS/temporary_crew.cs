/*
 * Defines a temporary crew record made of four pools, and a string-keyed dictionary of such
 * records. Each pool is an array of MercenaryDefinition entries, each pairing a referenced
 * CrewMemberDefinition with an integer weighting, a float price multiplier and an initial level.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class TemporaryCrewData : Dictionary<string, TemporaryCrewPool>{}

    [CMSKey("temporary_crew", false)]
    public class TemporaryCrewPool : CMSDataGroup
    {
        [CMSField("pool_1")]
        public MercenaryDefinition[] Pool1 { get; private set; }
        [CMSField("pool_2")]
        public MercenaryDefinition[] Pool2 { get; private set; }
        [CMSField("pool_3")]
        public MercenaryDefinition[] Pool3 { get; private set; }
        [CMSField("pool_4")]
        public MercenaryDefinition[] Pool4 { get; private set; }
    }

    public class MercenaryDefinition : CMSDataCollection
    {
        /// <summary>
        /// The key is token, though the property is named Mercenary.
        /// </summary>
        [CMSField("token")]
        [CMSReference(false)]
        public CrewMemberDefinition Mercenary { get; private set; }
        [CMSField("weighting")]
        public int Weighting { get; private set; }
        [CMSField("price_multiplier")]
        public float PriceMultiplier { get; private set; }
        [CMSField("initial_level")]
        public int InitialLevel { get; private set; }
    }
}
