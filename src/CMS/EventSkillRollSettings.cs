using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class EventSkillRollSettingsData : Dictionary<string, EventSkillRollSettings> { }

    /// <summary>
    /// Named by id only: a sector refers to the skill roll settings of its events.
    /// </summary>
    [CMSKey("event_skill_roll_settings")]
    public class EventSkillRollSettings : CMSDataGroup
    {
    }
}
