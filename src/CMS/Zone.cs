/*
 * Content for star map zones, kept by id in ZonesData: how many nodes a zone holds, the weights
 * for each node's event type and the weighted themes.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ZonesData : Dictionary<string, Zone> { }

    /// <summary>
    /// A group of NodeSize star map nodes generated together; each node rolls its event type from
    /// the nine weightings and its theme from ThemeWeightings.
    /// </summary>
    [CMSKey("zones")]
    public class Zone : CMSDataGroup
    {
        [CMSField("node_size")]
        public int NodeSize { get; private set; }

        /// <summary>
        /// The nine weightings are relative, not percentages: with crew battle 2, ship battle 1 and
        /// the other seven 0, a node is a crew battle two times in three.
        /// </summary>
        [CMSField("crew_battle_weighting")]
        public int CrewBattleWeighting { get; private set; }

        [CMSField("ship_battle_weighting")]
        public int ShipBattleWeighting { get; private set; }

        [CMSField("space_port_weighting")]
        public int SpacePortWeighting { get; private set; }

        [CMSField("helpful_flavour_weighting")]
        public int HelpfulFlavourWeighting { get; private set; }

        [CMSField("neutral_flavour_weighting")]
        public int NeutralFlavourWeighting { get; private set; }

        [CMSField("unhelpful_flavour_weighting")]
        public int UnhelpfulFlavourWeighting { get; private set; }

        [CMSField("helpful_choice_weighting")]
        public int HelpfulChoiceWeighting { get; private set; }

        [CMSField("neutral_choice_weighting")]
        public int NeutralChoiceWeighting { get; private set; }

        [CMSField("unhelpful_choice_weighting")]
        public int UnhelpfulChoiceWeighting { get; private set; }

        /// <summary>
        /// Theme weights are floats and are rolled separately from the whole-number event weights.
        /// </summary>
        [CMSField("theme_weightings")]
        public ThemeWeighting[] ThemeWeightings { get; private set; }
    }
}
