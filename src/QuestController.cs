using System;
using System.Collections.Generic;
using BountyStars.Api.State.Quests;
using BountyStars.Api.State.Quests.Responses;
using UnityEngine;
using ObjectiveType = CMS.QuestObjective.ObjectiveType;

/// <summary>
/// Moves the current quest on as the player acts and announces a completed quest once (which
/// quests were announced is kept in PlayerPrefs).
/// </summary>
public static class QuestController
{
    private const string AnnouncedPrefsKeyPrefix = "quest_completion_announced_";

    /// <summary>
    /// Shows the completion alert when the current quest is complete and has not been announced
    /// yet.
    /// </summary>
    public static void ShowCompletionAlertWhenAvailable()
    {
        UserQuest quest = User.Instance.GetCurrentQuest();
        if (quest == null || quest.ProgressState != UserQuest.State.Complete || PlayerPrefs.GetInt(AnnouncedPrefsKeyPrefix + quest.CmsId) == 1)
        {
            return;
        }

        PlayerPrefs.SetInt(AnnouncedPrefsKeyPrefix + quest.CmsId, 1);
        string text = LocalisedStrings.FindStringForKey("quest_complete_alert").Replace("[quest_title]", quest.CmsDef.Title);
        MainController.Instance.PopupController.ShowPrompt(text);
    }

    /// <summary>
    /// A schematic was installed on a ship.
    /// </summary>
    public static void ShipUpgraded(QuestsUpdateResponse questsUpdate)
    {
        Progress(ObjectiveType.UpgradeShipWithSchematic, questsUpdate);
    }

    /// <summary>
    /// A ship's ability was upgraded.
    /// </summary>
    public static void ShipAbilityUpgraded(QuestsUpdateResponse questsUpdate)
    {
        Progress(ObjectiveType.UpgradeShipWithAbility, questsUpdate);
    }

    /// <summary>
    /// A server that counted the action sends the quests it moved on (questsUpdate); without it
    /// the client counts the action on the current quest's objectives of that type itself. An
    /// objective completes when its count reaches the content's target, and the quest when all
    /// of its objectives are complete.
    /// </summary>
    private static void Progress(ObjectiveType type, QuestsUpdateResponse questsUpdate)
    {
        if (questsUpdate != null)
        {
            User.Instance.ParseQuestsUpdateResponse(questsUpdate);
        }
        else
        {
            UserQuest quest = User.Instance.GetCurrentQuest();
            if (quest != null && quest.ProgressState == UserQuest.State.Incomplete)
            {
                Count(quest, type);
            }
        }

        ShowCompletionAlertWhenAvailable();
    }

    private static void Count(UserQuest quest, ObjectiveType type)
    {
        foreach (KeyValuePair<string, UserQuestObjective> entry in quest.QuestObjectives)
        {
            UserQuestObjective objective = entry.Value;
            if (objective.Complete || objective.CmsRef.ObjectiveDefinition.ObjectiveType != type)
            {
                continue;
            }

            objective.Count++;
            if (objective.Count >= objective.CmsRef.GetCount())
            {
                quest.MarkObjectiveComplete(entry.Key);
            }
        }

        if (quest.AreAllObjectivesComplete())
        {
            quest.Update(DateTimeOffset.Now, QuestState.Complete);
        }
    }
}
