/*
 * Holds one quest objective's progress count and completion flag, either starting at zero or
 * copied from a server response, and looks up its content definition by id.
 */
using Rennelor;
using CMS;

public class UserQuestObjective
{
	public CMS.QuestObjective CmsRef { get; private set; }
	public int Count;
	public bool Complete;

	public UserQuestObjective(string cmsId)
	{
		Count = 0;
		Complete = false;
        CmsRef = MainController.Instance.CMSData.QuestObjectivesData[cmsId];
	}
	public UserQuestObjective(BountyStars.Api.State.Quests.Responses.QuestObjectivesResponse response, string cmsId)
	{
		Count = response.Count;
		Complete = response.Complete;
		CmsRef = MainController.Instance.CMSData.QuestObjectivesData[cmsId];
	}
}
