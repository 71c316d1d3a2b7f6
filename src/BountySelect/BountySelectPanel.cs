/*
 * Shows one bounty as a clickable card. Init fills the sector, name, crime and reward text and
 * places a portrait. Clicks on the required tk2dUIItem play a click sound and report this panel to
 * a single callback set by AddSelectionDelegate. SetSelected swaps which of two background objects
 * is visible, so the owner decides the highlighting after it hears of a click.
 */
using System;
using Rennelor;
using TMPro;
using UI;
using UnityEngine;

namespace BountySelect
{
  [RequireComponent(typeof(tk2dUIItem))]
  public class BountySelectPanel : MonoBehaviour
  {
    [Space,SerializeField] private TextMeshPro Sector;
    [SerializeField] private tk2dSprite SectorBackground;
    [SerializeField] private TextMeshPro WantedTitle;
    [SerializeField] private TextMeshPro BountyName;
    [SerializeField] private TextMeshPro Crime;
    [SerializeField] private TextMeshPro RewardTitle;
    [SerializeField] private TextMeshPro Reward;
    
    [Space, SerializeField] private Transform BountyPortraitContainer;
    [SerializeField] private GameObject Background;
    [SerializeField] private GameObject SelectedBackground;

    [Space, SerializeField] private BountyPortrait BountyPortraitPrefab;
    
    public BountyProfile BountyProfile;
    
    private Action<BountySelectPanel> _onSelected;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps one click handler attached across
    /// enable cycles, and a disabled panel ignores clicks.
    /// </summary>
    private void OnEnable()
    {
      this.GetComponent<tk2dUIItem>().OnClick += OnSelected;
    }

    private void OnDisable()
    {
      this.GetComponent<tk2dUIItem>().OnClick -= OnSelected;
    }

    private void OnSelected()
    {
      AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Click);

      if (_onSelected != null)
        _onSelected(this);
    }

    public void Init(BountyProfile bountyProfile)
    {
      BountyProfile = bountyProfile;

      Sector.text = bountyProfile.Sector.SectorName;
      SectorBackground.color = bountyProfile.Sector.GetSectorColour();
      // n0 gives group separators and no decimals; for example 12500 becomes 12,500 in an English
      // culture.
      Reward.text = bountyProfile.Sector.BountyCoinReward.ToString("n0");
      
      BountyName.text = bountyProfile.GetDisplayName("\n", "\n", "#FFFFFF");
      Crime.text = bountyProfile.Crime.CrimeName;
      
      RewardTitle.text = CMS.LocalisedStringsUtils.FindStringForKey("bounty_select_reward_title");
      WantedTitle.text = CMS.LocalisedStringsUtils.FindStringForKey("bounty_select_wanted_title");
      
      // Each call creates another portrait under the container; nothing here removes a portrait
      // made by an earlier call.
      var portrait = Instantiate(BountyPortraitPrefab);
      portrait.transform.parent = BountyPortraitContainer;
      portrait.transform.localPosition = Vector3.zero;
      portrait.SetBounty(bountyProfile.BountyVisuals);
    }

    public void AddSelectionDelegate(Action<BountySelectPanel> onSelected)
    {
      // Replaces any earlier callback rather than adding to it.
      _onSelected = onSelected;
    }

    public void SetSelected(bool selected)
    {
      Background.SetActive(!selected);
      SelectedBackground.SetActive(selected);
    }
  }
}
