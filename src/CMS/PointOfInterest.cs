/*
 * Describes a kind of map point of interest loaded under the "points_of_interest" key: its icon,
 * whether and how fast it moves, how close to the ship it may be placed, an integer weighting for
 * each encounter kind, and per-theme weightings. PointsOfInterestData stores these records by
 * string key.
 */
using Rennelor.Tools;

namespace CMS
{
    [CMSKey("points_of_interest")]
    public class PointOfInterest : CMSDataGroup
    {

        [CMSField("icon")]
        public ObsatiaAssetDefinition Icon { get; private set; }

        [CMSField("is_moving")]
        public bool IsMoving { get; private set; }

        /// <summary>
        /// Speed is stored as a minimum and maximum pair of ints, kept exactly as loaded; this
        /// class never compares the two.
        /// </summary>
        [CMSField("move_speed_min")]
        public int MoveSpeedMin { get; private set; }

        [CMSField("move_speed_max")]
        public int MoveSpeedMax { get; private set; }

        [CMSField("min_node_distance_from_ship")]
        public int MinNodeDistanceFromShip { get; private set; }

        /// <summary>
        /// All weightings are plain ints kept as loaded; this class computes no totals and does no
        /// normalisation.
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

        [CMSField("theme_weightings")]
        public ThemeWeighting[] ThemeWeightings { get; private set; }

    }

    public class PointsOfInterestData : System.Collections.Generic.Dictionary<string, PointOfInterest> { }
}
