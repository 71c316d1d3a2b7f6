/*
 * Defines the star map settings record: spacing and offset values, radar radius bounds, a swap
 * node chain limit, clue node distance rules and a jump warning threshold. IntegerRange is a
 * nested min and max pair used for two of the clue node fields.
 */
using Rennelor.Tools;

namespace CMS
{
    [CMSKey("star_map_settings", false)]
    public class StarMapSettings : CMSDataGroup
    {
        [CMSField("horizontal_spacing")]
        public float HorizontalSpacing { get; private set; }
        [CMSField("vertical_spacing")]
        public float VerticalSpacing { get; private set; }
        [CMSField("random_offset")]
        public float RandomOffset { get; private set; }
        [CMSField("max_radar_offset")]
        public int MaxRadarOffset { get; private set; }
        [CMSField("max_radar_radius")]
        public int MaxRadarRadius { get; private set; }
        [CMSField("min_radar_radius")]
        public int MinRadarRadius { get; private set; }
        [CMSField("swap_node_max_chain_length")]
        public int SwapNodeMaxChainLength { get; private set; }
        /// <summary>
        /// Here and below, the property names differ from their CMSField keys and add words such as
        /// Target and Minimum that the keys lack.
        /// </summary>
        [CMSField("clue_node_distance_from_player")]
        public IntegerRange ClueNodeTargetDistanceFromPlayer { get; private set; }
        [CMSField("clue_node_distance_from_clue_node")]
        public int ClueNodeMinimumDistanceFromOtherClueNodes { get; private set; }
        [CMSField("clue_node_distance_to_bounty_reduction")]
        public IntegerRange ClueNodeTargetReductionInDistanceToBountyNode { get; private set; }
        [CMSField("jump_warning_threshold")]
        public int JumpWarningThreshold { get; private set; }
    }

    /// <summary>
    /// Carries no CMSKey attribute, unlike StarMapSettings; here it types two of the clue node
    /// fields.
    /// </summary>
    public class IntegerRange : CMSDataCollection
    {
        [CMSField("min")]
        public int Min { get; private set; }
        [CMSField("max")]
        public int Max { get; private set; }
    }
}
