/*
 * Defines a swap node rule record, holding a jump countback, a percentage limit, the event types
 * to swap and weighted replacement event types, plus a string-keyed dictionary of rules. Each
 * ReplacementWeighting pairs one Events.EventType with a float weighting.
 */
using System.Collections.Generic;
using Rennelor.Tools;
using UnityEngine;

namespace CMS
{
	public class SwapNodeRules : Dictionary<string, SwapNodeRule>{}

	[CMSKey("swap_node_rules", false)]
	public class SwapNodeRule : CMSDataGroup
	{
        [CMSField("jump_countback")]
        public int JumpCountback { get; private set; }
        [CMSField("percentage_limit")]
        public float PercentageLimit { get; private set; }
        [CMSField("event_types_to_swap")]
        public Events.EventType[] EventTypesToSwap { get; private set; }
        [CMSField("replacement_weightings")]
        public ReplacementWeighting[] ReplacementWeightings { get; private set; }
    }

    public class ReplacementWeighting : CMSDataCollection
    {
        [CMSField("event_type")]
        public Events.EventType EventType { get; private set; }
        [CMSField("weighting")]
        public float Weighting { get; private set; }
    }
}
