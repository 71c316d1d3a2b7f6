using System;
using UnityEngine;

/// <summary>
/// One of the four schematic slots of the ship upgrade screen (by SchematicType): the schematic
/// to install next, its price and whether the user holds one.
/// </summary>
public class SchematicButton : ShipUpgradeSlot
{
    public enum State
    {
        NotOwned,
        Owned,
        MaxLevel
    }

    [SerializeField]
    private GameObject _ownedMarker;

    [SerializeField]
    private GameObject _goldenFrame;

    private State _state;

    public event Action<SchematicButton> OnPurchaseButtonClicked;

    /// <summary>
    /// Set while the screen has found the slot filled at a rarity.
    /// </summary>
    public bool HasUpgrade { get; set; }

    /// <summary>
    /// The held schematic that a purchase installs.
    /// </summary>
    public string SchematicID { get; set; }

    public CMS.SchematicType SchematicType { get; set; }

    /// <summary>
    /// Golden slots take golden schematics, for the mothership.
    /// </summary>
    public bool IsGolden { get; private set; }

    public bool IsOwned
    {
        get { return _state == State.Owned; }
    }

    public void SetGolden(bool isGolden)
    {
        IsGolden = isGolden;
        _goldenFrame.SetActive(isGolden);
    }

    public void SetState(State state)
    {
        _state = state;
        _ownedMarker.SetActive(state == State.Owned);
        ShowMaxLevel(state == State.MaxLevel);
    }

    protected override void HandlePurchaseButtonClick()
    {
        if (OnPurchaseButtonClicked != null)
        {
            OnPurchaseButtonClicked(this);
        }
    }
}
