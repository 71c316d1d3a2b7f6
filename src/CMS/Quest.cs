/*
 * Describes a quest loaded under the "quests" key: display texts, a prerequisite quest Id, linked
 * objectives and rewards, an atomic flag and an icon. QuestData stores quests by string key.
 */
using Rennelor.Tools;

namespace CMS
{
    [CMSKey("quests")]
    public class Quest : CMSDataGroup
    {
        [CMSField("title_text")]
        public string Title { get; private set; }

        [CMSField("narrative_intro_text")]
        public string NarrativeIntroText { get; private set; }

        [CMSField("narrative_completion_text")]
        public string NarrativeCompletionText { get; private set; }

        /// <summary>
        /// The prerequisite is stored as a raw string Id, not as a resolved reference like
        /// Objectives and Rewards.
        /// </summary>
        [CMSField("required_quest_id")]
        public string RequiredQuestId { get; private set; }

        [CMSField("objectives")]
        [CMSReference]
        public QuestObjective[] Objectives { get; private set; }

        [CMSReference]
        [CMSField("rewards")]
        public QuestRewards Rewards { get; private set; }

        [CMSField("is_atomic")]
        public bool IsAtomic { get; private set; }

        [CMSField("icon")]
        public QuestIcon Icon { get; private set; }
    }


    public class QuestData : System.Collections.Generic.Dictionary<string, Quest> { }
}
