using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BountyStars.Api.State.Campaigns;
using BountyStars.Api.State.Campaigns.Responses;
using Rennelor.Tools;

/// <summary>
/// The campaign's jumps, credits and cargo, changed only through these methods so that the
/// listeners hear of every change to the credits and the cargo.
/// </summary>
public class CampaignProtectedData
{
    private int _jumps;
    private int _credits;
    private List<CargoItem> _cargo = new List<CargoItem>();

    private Action _onCreditsChanged;
    private Action _onCargoChanged;

    #region Jumps
    public void SetJumps(int jumps)
    {
        _jumps = jumps;
    }

    public void AddJumps(int jumps)
    {
        _jumps += jumps;
    }

    public void RemoveJumps(int jumps)
    {
        _jumps -= jumps;
    }

    public int GetJumps()
    {
        return _jumps;
    }
    #endregion

    #region Credits
    public void SetCredits(int credits)
    {
        _credits = credits;
        CreditsChanged();
    }

    public void AddCredits(int credits)
    {
        _credits += credits;
        CreditsChanged();
    }

    public void RemoveCredits(int credits)
    {
        _credits -= credits;
        CreditsChanged();
    }

    public int GetCredits()
    {
        return _credits;
    }
    #endregion

    #region Cargo
    /// <summary>
    /// Replaces the whole hold with the server's list.
    /// </summary>
    public void PopulateCargo(IEnumerable<CargoResponse> cargo)
    {
        _cargo = new List<CargoItem>();
        foreach (CargoResponse item in cargo)
        {
            _cargo.Add(new CargoItem(item));
        }
        CargoChanged();
    }

    public void AddCargo(CargoItem item)
    {
        _cargo.Add(item);
        CargoChanged();
    }

    /// <summary>
    /// Removes one item of the same type and name, if the hold has one.
    /// </summary>
    public void RemoveCargo(CargoItem item)
    {
        int index = _cargo.FindIndex(cargoItem => cargoItem.Type == item.Type && cargoItem.Name == item.Name);
        if (index >= 0)
        {
            _cargo.RemoveAt(index);
            CargoChanged();
        }
    }

    public int GetCargoCount()
    {
        return _cargo.Count;
    }

    public ReadOnlyCollection<CargoItem> GetCargo()
    {
        return _cargo.AsReadOnly();
    }

    /// <summary>
    /// Whether the hold carries the given ship battle weapon, matched by its content id.
    /// </summary>
    public bool HasWeaponInCargo(CMSDataGroup weapon)
    {
        return _cargo.Exists(item => item.Type == CargoType.Weapon && item.Name == weapon.Id);
    }

    public bool HasCrewConsumable()
    {
        return _cargo.Exists(item => item.Type == CargoType.CrewBattleConsumable);
    }

    /// <summary>
    /// Ship battle weapons are the ship battles' consumables.
    /// </summary>
    public bool HasShipConsumable()
    {
        return _cargo.Exists(item => item.Type == CargoType.Weapon);
    }

    /// <summary>
    /// Drops the loot from the hold and keeps the weapons and consumables.
    /// </summary>
    public void ClearLootItems()
    {
        if (_cargo.RemoveAll(item => item.IsLoot) > 0)
        {
            CargoChanged();
        }
    }
    #endregion

    #region Callbacks
    public void RegisterOnCreditsChangedCallback(Action callback)
    {
        _onCreditsChanged += callback;
    }

    public void RemoveOnCreditsChangedCallback(Action callback)
    {
        _onCreditsChanged -= callback;
    }

    public void RegisterOnCargoChangedCallback(Action callback)
    {
        _onCargoChanged += callback;
    }

    public void ClearAllCallbacks()
    {
        _onCreditsChanged = null;
        _onCargoChanged = null;
    }

    private void CreditsChanged()
    {
        if (_onCreditsChanged != null)
        {
            _onCreditsChanged();
        }
    }

    private void CargoChanged()
    {
        if (_onCargoChanged != null)
        {
            _onCargoChanged();
        }
    }
    #endregion
}
