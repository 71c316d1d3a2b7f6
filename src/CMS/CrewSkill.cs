using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewSkillsData : Dictionary<string, CrewSkill> { }

    /// <summary>
    /// Named by id only: rarities and objectives refer to a skill by reference.
    /// </summary>
    [CMSKey("crew_skills")]
    public class CrewSkill : CMSDataGroup
    {
    }

    /// <summary>
    /// A value for one skill, held inline (a rarity's skill multipliers).
    /// </summary>
    public class CrewSkillDefinition : CMSDataCollection
    {
        [CMSField("skill")]
        [CMSReference]
        public CrewSkill Skill { get; private set; }

        [CMSField("value")]
        public float Value { get; private set; }
    }
}
