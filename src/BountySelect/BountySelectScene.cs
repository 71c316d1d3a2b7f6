using System;
using System.Collections.Generic;
using BountyStars.Api.State.Bounties.Responses;
using CMS;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BountySelect
{
  /// <summary>
  /// The bounty select screen. On start the panel holder shows the campaign's bounty rank (in a
  /// metagame event, the chosen system) and each of its panels gets a bounty drawn from the
  /// campaign's seed, so the same campaign offers the same bounties until its seed changes. The
  /// holder's Go calls OnSelectButtonClicked, which raises OnConfirm. While the campaign_start
  /// tutorial runs, the onboarding analytics listen to the scene.
  /// </summary>
  public class BountySelectScene : MonoBehaviour
  {
    public event Action OnConfirm;

    [SerializeField] private BountySelectPanelHolder _panelHolder;

    private void Start()
    {
      CMSData cmsData = MainController.Instance.CMSData;
      CampaignData campaign = User.Instance.CampaignData;

      if (SessionState.Instance.IsMetagameEvent)
      {
        _panelHolder.Init(SessionState.Instance.SelectedBountyRank.System);
      }
      else
      {
        _panelHolder.Init(BountyRankUtils.FindBountyRankForBountyRankLevel(cmsData.BountyRanksData, campaign.GetCampaignBountyRankLevel()));
      }

      // Every panel's sector and looks are drawn first, from the campaign's seed; each profile is
      // then built from its own appearance seed, as a captured bounty is, so the name and looks
      // shown here are the ones the bounty keeps.
      var sectors = new List<Sector>(cmsData.SectorsData.Values);
      var species = new List<Species>(cmsData.SpeciesData.Values);
      BountySelectPanel[] panels = _panelHolder.Panels;
      var sectorIds = new string[panels.Length];
      var appearances = new BountyAppearanceResponse[panels.Length];

      Random.seed = campaign.Seed;
      for (int i = 0; i < panels.Length; i++)
      {
        sectorIds[i] = sectors[Random.Range(0, sectors.Count)].Id;
        appearances[i] = new BountyAppearanceResponse
        {
          SpeciesId = species[Random.Range(0, species.Count)].Id,
          Seed = Random.Range(0, int.MaxValue)
        };
      }

      for (int i = 0; i < panels.Length; i++)
      {
        Random.seed = appearances[i].Seed;
        panels[i].Init(BountyProfile.CreateFromResponse(sectorIds[i], appearances[i]));
      }

      if (!TutorialController.IsTutorialCompleted("campaign_start"))
      {
        gameObject.AddComponent<BountySelectSceneAnalyticsComponent>();
      }
    }

    public void OnSelectButtonClicked()
    {
      if (OnConfirm != null)
        OnConfirm();
    }

    public BountySelectPanelHolder Tutorial_GetBountySelectPanelHolder()
    {
      return _panelHolder;
    }
  }
}
