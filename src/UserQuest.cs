/*
 * Tracks a player's progress on one quest, built either fresh from a content quest definition or
 * from a server QuestResponse. Both paths resolve the quest definition and rebuild the objective
 * dictionary, keyed by objective id; the response path looks the definition up by ContentId in
 * MainController's loaded quest data. The objective queries index that dictionary directly, so an
 * id that is not present throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BountyStars.Api.State.Quests;
using BountyStars.Api.State.Quests.Responses;
using Rennelor;
using CMS;

public class UserQuest
{
	public enum State
	{
		Locked,
		Incomplete,
		Complete,
		Collected,
	}

	public Dictionary<string, UserQuestObjective> QuestObjectives;
	public string CmsId { get; private set; }
	public CMS.Quest CmsDef { get; private set; }
	public DateTimeOffset CompletedOn { get; private set; }
	public bool IsAtomic { get {return CmsDef.IsAtomic;} private set{IsAtomic = value;} }
	public State ProgressState { get; private set; }

	public UserQuest(QuestResponse questResponse)
	{
		Update(questResponse);
	}

	public UserQuest(CMS.Quest quest)
	{
		CmsId = quest.Id;
		CmsDef = quest;
        // A quest built from content alone starts Incomplete, with every objective at zero
        // progress.
        SetProgressState(State.Incomplete);

		QuestObjectives = new Dictionary<string, UserQuestObjective>(quest.Objectives.Length);
		foreach (CMS.QuestObjective objective in quest.Objectives)
		{
			QuestObjectives[objective.Id] = new UserQuestObjective(objective.Id);
		}
	}

	public void Update(QuestResponse questResponse)
	{
		CmsId = questResponse.ContentId;
        CmsDef = MainController.Instance.CMSData.QuestData[CmsId];
		// The server state is cast by number, so its values must match Locked=0, Incomplete=1,
		// Complete=2 and Collected=3.
		SetProgressState((State)questResponse.State);
		CompletedOn = questResponse.CompletedOn;

		// The dictionary is replaced, not merged, so objectives missing from the response are
		// dropped.
		QuestObjectives = new Dictionary<string, UserQuestObjective>(questResponse.Objectives.Count);
		
		foreach(KeyValuePair<string, QuestObjectivesResponse> entry in questResponse.Objectives)
		{
			QuestObjectives[entry.Key] = new UserQuestObjective(entry.Value, entry.Key);
		}
	}
	public void Update(DateTimeOffset completedOn, QuestState progressState)
	{
		CompletedOn = completedOn;
		SetProgressState((State)progressState);
	}

	public UserQuestObjective GetObjectiveWithId(string id)
	{
		return QuestObjectives[id];
    }

    public bool IsObjectiveComplete(string objectiveId)
    {
        return QuestObjectives[objectiveId].Complete;
	}

	/// <summary>
	/// Returns true for an empty dictionary, as after ResetAllObjectiveProgress.
	/// </summary>
	public bool AreAllObjectivesComplete()
	{
		foreach (KeyValuePair<string, UserQuestObjective> entry in QuestObjectives)
		{
			if (!QuestObjectives[entry.Key].Complete)
			{
				return false;
			}
		}

		return true;
	}

    public void MarkObjectiveComplete(string id)
	{
		QuestObjectives[id].Complete = true;
    }

    public void ResetAllObjectiveProgress()
    {
		QuestObjectives.Clear();
    }
    public bool IsCollected()
    {
        return ProgressState == State.Collected;
    }

	public void SetProgressState(State state)
	{
		ProgressState = state;
	}
}
