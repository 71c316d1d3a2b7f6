using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewBattleBlueprintsData : Dictionary<string, CrewBattleBlueprint> { }

    /// <summary>
    /// An enemy crew line-up, one enemy per class; Weighting is its relative weight in the
    /// sector's blueprint roll.
    /// </summary>
    [CMSKey("crewbattle_blueprints")]
    public class CrewBattleBlueprint : CMSDataGroup
    {
        [CMSField("weighting")]
        public int Weighting { get; private set; }

        [CMSField("crew_classes")]
        [CMSReference]
        public CrewClass[] CrewClasses { get; private set; }
    }
}
