/*
 * Names a tag under "quest_tags"; ObjectiveDefinition.QuestTag refers to these records.
 */
using Rennelor.Tools;

namespace CMS
{
    [CMSKey("quest_tags")]
    public class QuestTag : CMSDataGroup
    {
        [CMSField("tag_name")]
        public string Name { get; private set; }
    }

    public class QuestTagsData : System.Collections.Generic.Dictionary<string, QuestTag> { }
}
