using System;
using UnityEngine;

/// <summary>
/// The ship upgrade screen's slot for the next rarity: the ability (or extra cargo slot) it
/// brings and its price, locked until the four schematics of that rarity are installed.
/// </summary>
public class AbilityUpgradeButton : ShipUpgradeSlot
{
    public enum State
    {
        Locked,
        Unlocked,
        MaxLevel
    }

    [SerializeField]
    private GameObject _lock;

    public event Action<AbilityUpgradeButton> OnPurchaseButtonClicked;

    public bool IsMothership { get; set; }

    public State ButtonState { get; private set; }

    public void SetState(State state)
    {
        ButtonState = state;
        _lock.SetActive(state == State.Locked);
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
