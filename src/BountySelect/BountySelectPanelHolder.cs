/*
 * Lays out a row of bounty cards, tracks which one the player picks and gates the start button on
 * that choice. Awake creates the cards and routes each card's click to SelectPanel. SelectPanel
 * highlights the clicked card, stores it as SelectedBounty, fills the supplies, jumps, credits and
 * sector description, and enables the start button. Either Init overload clears that selection
 * text and disables the button. Pressing start with a selection plays a confirm sound, hands
 * control to the scene's BountySelectScene and disables the button again.
 */
using CMS;
using Rennelor;
using TMPro;
using UnityEngine;

namespace BountySelect
{
  public class BountySelectPanelHolder : MonoBehaviour
  {
    /// <summary>
    /// Raised at the start of SelectPanel, before SelectedBounty changes, so handlers still see the
    /// previous selection.
    /// </summary>
    public System.Action OnSelected;
    
    [HeaderAttribute("UI"), SerializeField] private TextMeshPro Title;
    
    [SerializeField] private GameObject SystemBox;
    [SerializeField] private TextMeshPro SystemName;
    
    [SerializeField] private GameObject BountiesClaimedBox;
    [SerializeField] private TextMeshPro BountiesClaimedLabel;
    [SerializeField] private TextMeshPro BountiesClaimed;

    [SerializeField] private TextMeshPro Supplies;
    [SerializeField] private TextMeshPro Jumps;
    [SerializeField] private TextMeshPro Credits;

    [SerializeField] private TextMeshPro SectorInfo;
    [SerializeField] private GameObject SectorInfoContainer;
    
    [HeaderAttribute("Start Button"), SerializeField] private tk2dUIItem StartBountyButton;
    [SerializeField] private GameObject StartButtonActiveBackground;
    [SerializeField] private GameObject StartButtonInactiveBackground;
    [SerializeField] private TextMeshPro StartBountyButtonText;
    
    [HeaderAttribute("Panel Info"), SerializeField] private BountySelectPanel BountyPanelPrefab;
    [SerializeField] private Transform BountyPanelContainer;

    [HideInInspector]
    public BountySelectPanel[] Panels;

    [SerializeField] private float Separation = 14.5f;
    [SerializeField] private int PanelCount = 2;

    public BountySelectPanel SelectedBounty { get; private set; }

    private void Awake()
    {
      // During a metagame event the claimed-bounties box is hidden and the system box moves to
      // world x 0, keeping its y and z.
      if (SessionState.Instance.IsMetagameEvent)
      {
        BountiesClaimedBox.SetActive(false);
        SystemBox.transform.position = new Vector3(0, SystemBox.transform.position.y,
            SystemBox.transform.position.z);
      }
      
      Panels = new BountySelectPanel[PanelCount];

      for (int i = 0; i < PanelCount; i++)
      {
        Panels[i] = Instantiate(BountyPanelPrefab);
        Panels[i].transform.parent = BountyPanelContainer;
        // Cards are centred on the container's origin: x = -Separation*(PanelCount-1)/2 +
        // Separation*i. With the defaults 14.5 and 2, the cards sit at -7.25 and 7.25, each at z
        // -0.1 in container space.
        Panels[i].transform.localPosition = new Vector3(-(Separation * (PanelCount - 1) / 2) + Separation * i, 0, -0.1f);
        Panels[i].AddSelectionDelegate(SelectPanel);
      }
    }

    private void OnEnable()
    {
      StartBountyButton.OnClick += OnStartClicked;
    }
    
    private void OnDisable()
    {
      StartBountyButton.OnClick -= OnStartClicked;
    }

    public void Init(BountyRank bountyRank)
    {
      Title.text = CMS.LocalisedStringsUtils.FindStringForKey("bounty_select_title");
      SystemName.text = CMS.LocalisedStringsUtils.FindStringForKey("campaign_system_name_template").Replace("[system_name]", bountyRank.System.Name).Replace("[system_bounty_rank]", bountyRank.RankLevel.ToString());
      BountiesClaimedLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("bounty_select_bounties_claimed");
      BountiesClaimed.text = User.Instance.CampaignData.GetBountyRankStreak().ToString();
      StartBountyButtonText.text = CMS.LocalisedStringsUtils.FindStringForKey("label_go");
      
      SectorInfo.text = string.Empty;
      Supplies.text = string.Empty;
      Credits.text = string.Empty;
      Jumps.text = string.Empty;
      SectorInfoContainer.SetActive(false);
      
      ToggleStartButton(false);
    }
    
    /// <summary>
    /// Used with a system but no bounty rank: the rank placeholder becomes 0, the claimed label and
    /// count are blanked, and Title is left as it was.
    /// </summary>
    public void Init(CampaignSystem system)
    {
      SystemName.text = CMS.LocalisedStringsUtils.FindStringForKey("campaign_system_name_template").Replace("[system_name]", system.Name).Replace("[system_bounty_rank]", "0");
      BountiesClaimedLabel.text = string.Empty;
      BountiesClaimed.text = string.Empty;
      StartBountyButtonText.text = CMS.LocalisedStringsUtils.FindStringForKey("label_go");
      
      SectorInfo.text = string.Empty;
      Supplies.text = string.Empty;
      Credits.text = string.Empty;
      Jumps.text = string.Empty;
      SectorInfoContainer.SetActive(false);
      
      ToggleStartButton(false);
    }

    private void SelectPanel(BountySelectPanel bountySelectPanel)
    {
      if (OnSelected != null)
        OnSelected();
      
      for (int i = 0, c = Panels.Length; i < c; ++i)
      {
        // Only the clicked card shows its selected background; every other card goes back to its
        // normal one.
        Panels[i].SetSelected(Panels[i] == bountySelectPanel);
      }

      SelectedBounty = bountySelectPanel;
      SectorInfoContainer.SetActive(true);
      var campaignSettings = MainController.Instance.CMSData.CampaignSettings;
      var sector = bountySelectPanel.BountyProfile.Sector;

      Supplies.text = CMS.LocalisedStringsUtils.FindStringForKey("bounty_select_supplies");
      Jumps.text =
        CMS.LocalisedStringsUtils.FindStringForKey("bounty_select_jumps").Replace("[jumps]", (campaignSettings.BaseJumpsGainedPerBounty + sector.JumpsGained).ToString());
      Credits.text = (campaignSettings.BaseCreditsGainedPerBounty + sector.CreditsGained).ToString("n0");

      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      
      // TextMeshPro rich text: the sector name is bold and tinted with the sector's hex colour,
      // followed by one line per description.
      stringBuilder.AppendLine($"<b><color=#{sector.HexColour}>{sector.SectorName}</color></b>:");
      
      foreach (string description in sector.Descriptions)
      {
        stringBuilder.AppendLine(description);
      }

      SectorInfo.text = stringBuilder.ToString();
      
      ToggleStartButton(true);
    }

    private void ToggleStartButton(bool enabled)
    {
      StartButtonActiveBackground.SetActive(enabled);
      StartButtonInactiveBackground.SetActive(!enabled);
      // Turning the tk2dUIItem component off along with swapping the backgrounds keeps the
      // button's look and its clickability in step.
      StartBountyButton.enabled = enabled;
    }
    
    private void OnStartClicked()
    {
      if (SelectedBounty != null)
      {
        AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Confirm);
        GameObject.FindObjectOfType<BountySelectScene>().OnSelectButtonClicked();
        // Disabling the button after starting stops a second press from calling
        // OnSelectButtonClicked again.
        ToggleStartButton(false);
      }
    }
  }
}
