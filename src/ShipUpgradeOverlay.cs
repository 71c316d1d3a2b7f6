/*
 * Drives the ship schematic upgrade overlay, which lets the player install one schematic per type
 * (Armour, Engine, Thrusters, Weapons) at each rarity step, then buy the ship's next ability or
 * cargo-slot upgrade. SetShip is the central redraw: it resets the four schematic buttons, slides
 * the channel masks, walks the ship's rarity pathway to decide each button's state, and counts how
 * many types are filled for the next rarity. That count gates the ability button, which unlocks
 * only when all four types are filled. Purchases confirm through a prompt, call the game API,
 * parse the returned profile, ship and inventory into User, and then redraw through SetShip.
 * Ability purchases instead play an upgrade animation and redraw in ShipUpgradeAnimationDone.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using BountyStars;
using BountyStars.Api.State.Ships.Requests;
using BountyStars.Api.State.Ships.Responses;
using CMS;
using Rennelor;
using TMPro;
using UnityEngine;

/// <summary>
/// Script controlling the spaceship Schematics UI Overlay.
/// </summary>
public class ShipUpgradeOverlay : MonoBehaviour
{
	#region Exposed to the Inspector

	[SerializeField]
	private GameObject _shipUpgradeUI;

	[SerializeField]
	private CrewSelect.ShipStats _shipStats;

	/// <summary>
	/// Indexed by (int)SchematicType, so the array order in the Inspector must match the enum
	/// values.
	/// </summary>
	[SerializeField]
	private SchematicButton[] _schematicButtons;
	
	[SerializeField]
	private AbilityUpgradeButton _abilityUpgradeButton;

	[SerializeField]
	private tk2dUIItem _backButton;

	[SerializeField]
	private tk2dUIItem _inventoryButton;

	[SerializeField]
	private SchematicInventory _schematicInventory;

	[SerializeField]
	private AudioClip _upgradeClip;

	/// <summary>
	/// One mask per schematic channel, indexed by (int)SchematicType like _schematicButtons; only
	/// each mask's local x is changed.
	/// </summary>
	[SerializeField]
	private GameObject[] _channelMasks;


	[Header("CMS Labels")]
	[SerializeField]
	private TMPro.TextMeshPro _weaponsLabel;

	[SerializeField]
	private TMPro.TextMeshPro _thrustersLabel;

	[SerializeField]
	private TMPro.TextMeshPro _engineLabel;

	[SerializeField]
	private TMPro.TextMeshPro _armourLabel;

	[SerializeField]
	private TMPro.TextMeshPro _abilityLabel;

	[SerializeField]
	private TMPro.TextMeshPro _instructionLabel;

	[SerializeField]
	private ShipUpgradeAnimation ShipUpgradeAnimationPrefab;
	
	#endregion
	/// <summary>
	/// The ship shown; RefreshShip and the purchase callbacks redraw from this reference, so
	/// SetShip must have been called before any of them run.
	/// </summary>
	private BountyStars.UserModel.Ship _currentShip;
	/// <summary>
	/// Set only during SetShip; counts schematic types whose highest installed schematic is at or
	/// above the ship's next rarity. It holds at most 4, because each button stops counting once
	/// HasUpgrade is set.
	/// </summary>
	private int purchasedSchematicsCount;
	

	/// <summary>
	/// Wires every button and inventory event once and fills the static labels from localised
	/// strings; nothing here depends on a ship being set.
	/// </summary>
	private void Awake()
	{
		// Deleting a schematic in the inventory redraws the overlay without animating the channel
		// masks.
		_schematicInventory.OnSchematicDeleted += RefreshShip;

		_backButton.GetComponentInChildren<TextMeshPro>().text = CMS.LocalisedStringsUtils.FindStringForKey("label_back");
		_backButton.OnClick += HandleBackButtonClick;

		_inventoryButton.GetComponentInChildren<TextMeshPro>().text = CMS.LocalisedStringsUtils.FindStringForKey("label_inventory");
		_inventoryButton.OnClick += HandleInventoryButtonClick;

		// All schematic buttons share the same two handlers; each handler tells the buttons apart
		// through the SchematicType that ResetButtonState stored on the button.
		for (int i = 0; i < _schematicButtons.Length; ++i)
		{
			_schematicButtons[i].OnClickUIItem += HandleSchematicButtonClick;
			_schematicButtons[i].OnPurchaseButtonClicked += HandleSchematicPurchaseButtonClick;
		}
		
		_abilityUpgradeButton.OnClickUIItem += HandleAbilityButtonClick;
		_abilityUpgradeButton.OnPurchaseButtonClicked += HandlePurchaseAbilityButtonClick;

		// Labels
		_weaponsLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("label_weapons");
		_thrustersLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("label_thrusters");
		_engineLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("label_engine");
		_armourLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("label_armour");
		_abilityLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("label_ability");
		_instructionLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("ship_ability_upgrade_instructions");
	}
	
	public void RefreshShip()
	{
		// Passes animate false, so the channel masks snap into place instead of tweening.
		SetShip(_currentShip, false);
	}

	/// <summary>
	/// Rebuilds the whole overlay for a ship: stats, schematic buttons, channel masks, the ability
	/// button and the stat preview bars, in that order of dependency.
	/// </summary>
	public void SetShip(BountyStars.UserModel.Ship ship, bool animate = true)
	{
		_currentShip = ship;
		_shipStats.SetShip(ship);
		// The counter must be cleared before the pathway loop below, because
		// SetSchematicButtonStateForRarity increments it and the ability state reads it
		// afterwards.
		purchasedSchematicsCount=0;
		// The resets must come before the pathway loop, because the loop relies on HasUpgrade
		// starting false for every button.
		ResetButtonState(CMS.SchematicType.Armour);
		ResetButtonState(CMS.SchematicType.Engine);
		ResetButtonState(CMS.SchematicType.Thrusters);
		ResetButtonState(CMS.SchematicType.Weapons);

		SetChannelState(CMS.SchematicType.Armour, ship, animate);
		SetChannelState(CMS.SchematicType.Engine, ship, animate);
		SetChannelState(CMS.SchematicType.Thrusters, ship, animate);
		SetChannelState(CMS.SchematicType.Weapons, ship, animate);
		
		// Walks the pathway from the highest rarity down, and SchematicUpgradeCosts is read with
		// the same index, so it needs at least as many entries. Example with rarities 1, 2, 3 and
		// only rarity 1 installed: rarity 3 sets the price, then rarity 2 overwrites it, then
		// rarity 1 sets HasUpgrade, so the button ends up offering rarity 2.
		for (int i = ship.CmsDef.RarityUpgradePathway.Length-1; i >= 0; --i)
		{
			SetSchematicButtonStateForRarity(CMS.SchematicType.Armour, ship.CmsDef.RarityUpgradePathway[i].UpgradeEntry, ship.CmsDef.SchematicUpgradeCosts[i]);
			SetSchematicButtonStateForRarity(CMS.SchematicType.Engine, ship.CmsDef.RarityUpgradePathway[i].UpgradeEntry, ship.CmsDef.SchematicUpgradeCosts[i]);
			SetSchematicButtonStateForRarity(CMS.SchematicType.Thrusters, ship.CmsDef.RarityUpgradePathway[i].UpgradeEntry, ship.CmsDef.SchematicUpgradeCosts[i]);
			SetSchematicButtonStateForRarity(CMS.SchematicType.Weapons, ship.CmsDef.RarityUpgradePathway[i].UpgradeEntry, ship.CmsDef.SchematicUpgradeCosts[i]);
		}

		_abilityUpgradeButton.IsMothership = ship.IsMothership;
		_abilityUpgradeButton.ShipID = ship.Id;
		
		// Looks for the pathway entry one rarity above the ship's current level; at max level none
		// matches, so the price and icon keep their earlier values.
		CMS.RarityUpgradePathway abilityUpgrade = ship.CmsDef.RarityUpgradePathway.FirstOrDefault(item => item.UpgradeEntry.RarityLevel == ship.RarityUpgradeLevel+1);
		
		if (abilityUpgrade != null)
		{
			_abilityUpgradeButton.SetPrice(abilityUpgrade.UpgradeEntry.SoftCurrencyCost);
			
			// A pathway entry with no ability reference is shown as an extra cargo slot, with its
			// icon loaded from Resources.
			if(abilityUpgrade.UpgradeEntry.AbilityRef == null)
			{
				_abilityLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("ship_upgrade_extra_cargo_slot");
				_abilityUpgradeButton.SetIcon(Resources.Load("extra_cargo_slot_icon") as Texture2D);
			}
			else
			{
				_abilityUpgradeButton.SetIcon(abilityUpgrade.UpgradeEntry.AbilityRef.Icon);
				_abilityLabel.text = CMS.LocalisedStringsUtils.FindStringForKey("label_ability");
			}
		}
		
		// The last pathway entry's rarity is treated as the ship's maximum level.
		if (ship.RarityUpgradeLevel == _currentShip.CmsDef.RarityUpgradePathway[_currentShip.CmsDef.RarityUpgradePathway.Length-1].UpgradeEntry.RarityLevel)
		{
			// Last ability
			_abilityUpgradeButton.SetRarity(ship.RarityUpgradeLevel);
			_abilityUpgradeButton.SetState(AbilityUpgradeButton.State.MaxLevel);
		}
		else
		{
			_abilityUpgradeButton.SetRarity(ship.RarityUpgradeLevel + 1);

			// Four equals the number of schematic types, so the ability unlocks only when every
			// type has a schematic at or above the next rarity.
			if (purchasedSchematicsCount == 4)
			{
				_abilityUpgradeButton.SetState(AbilityUpgradeButton.State.Unlocked);
			}
			else
			{
				_abilityUpgradeButton.SetState(AbilityUpgradeButton.State.Locked);
			}
		}

		// Zeroes every preview bar, so no per-schematic stat preview from an earlier click stays
		// visible after a redraw.
		_shipStats.SetBarStat("max_health", 0.0f, true);
		_shipStats.SetBarStat("max_turning_speed", 0.0f, true);
		_shipStats.SetBarStat("max_max_speed", 0.0f, true);
		_shipStats.SetBarStat("max_rate_of_fire", 0.0f, true);
		_shipStats.SetBarStat("max_projectile_damage", 0.0f, true);

	}
	
	/// <summary>
	/// Puts one button back to a clean not-owned state and stamps the ship ID, golden flag and
	/// schematic type that the click and purchase handlers read later.
	/// </summary>
	private void ResetButtonState(SchematicType buttonType)
	{
		_schematicButtons[(int)buttonType].SetGolden(_currentShip.IsMothership);
		_schematicButtons[(int)buttonType].SetState(SchematicButton.State.NotOwned);
		_schematicButtons[(int)buttonType].HasUpgrade = false;
		_schematicButtons[(int)buttonType].ShipID = _currentShip.Id;
		_schematicButtons[(int)buttonType].SchematicType = buttonType;
	}

	/// <summary>
	/// Reveals a channel only when a schematic of this type is installed at the ship's next rarity
	/// (RarityUpgradeLevel + 1); otherwise the mask is snapped back to x = 0.
	/// </summary>
	private void SetChannelState(SchematicType buttonType, BountyStars.UserModel.Ship ship, bool animate = true)
	{
		bool hasUpgrade = false;
		int rarityLevel = ship.RarityUpgradeLevel + 1;

		// A missing entry in Upgrades for that rarity counts as not installed, as does a null or
		// empty schematic string.
		if (_currentShip.Upgrades.ContainsKey(rarityLevel))
		{
			switch(buttonType)
			{
			case CMS.SchematicType.Armour:
				hasUpgrade = !string.IsNullOrEmpty(_currentShip.Upgrades[rarityLevel].Armour);
				break;
				
			case CMS.SchematicType.Engine:
				hasUpgrade = !string.IsNullOrEmpty(_currentShip.Upgrades[rarityLevel].Engine);				
				break;
				
			case CMS.SchematicType.Thrusters:
				hasUpgrade = !string.IsNullOrEmpty(_currentShip.Upgrades[rarityLevel].Thrusters);
				break;
				
			case CMS.SchematicType.Weapons:
				hasUpgrade = !string.IsNullOrEmpty(_currentShip.Upgrades[rarityLevel].Weapons);
				break;
			}
		}
		
		if(!hasUpgrade)
		{
			Vector3 currentPosition = _channelMasks[(int)buttonType].transform.localPosition;
			currentPosition.x = 0.0f;
			_channelMasks[(int)buttonType].transform.localPosition = currentPosition;
		}
		else
		{
			// Mask target x is 5 for Engine and Thrusters and 10 for Armour and Weapons.
			float destinationPosition = 5.0f;
			
			if (buttonType == SchematicType.Armour || buttonType == SchematicType.Weapons)
			{
				destinationPosition = 10.0f;
			}
			
			if (!animate)
			{
				Vector3 currentPosition = _channelMasks[(int)buttonType].transform.localPosition;
				currentPosition.x = destinationPosition;
				_channelMasks[(int)buttonType].transform.localPosition = currentPosition;
			}
			else
			{
				// Tweens over one second; a SetShip call made while a tween is running also snaps
				// or tweens the same mask.
				LeanTween.moveLocalX(_channelMasks[(int)buttonType], destinationPosition, 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Sets one button's state for one rarity column; SetShip calls it from the highest rarity
	/// down, so the last non-installed column processed decides the shown price, rarity and icon.
	/// </summary>
	private void SetSchematicButtonStateForRarity(SchematicType buttonType, CMS.UpgradeEntry upgradeEntry, CMS.SchematicUpgradeCost schematicCost)
	{
		SchematicButton schematicButton = _schematicButtons[(int)buttonType];
		// The max-rarity column is processed first in SetShip's loop, so this MaxLevel state is
		// the starting point that lower columns may overwrite.
		if (upgradeEntry.RarityLevel == _currentShip.CmsDef.RarityUpgradePathway[_currentShip.CmsDef.RarityUpgradePathway.Length-1].UpgradeEntry.RarityLevel)
		{
			// Last column. This overrides any subsequent states.
			schematicButton.SetState(SchematicButton.State.MaxLevel);
			schematicButton.SetRarity(upgradeEntry.RarityLevel);
		}
		
		// Once a higher-rarity schematic of this type has been found installed, lower columns
		// leave the button as it is.
		if (schematicButton.HasUpgrade)
		{
			return;
		}
		
		bool hasUpgrade = false;
		
		if (_currentShip.Upgrades.ContainsKey(upgradeEntry.RarityLevel))
		{
			switch(buttonType)
			{
			case CMS.SchematicType.Armour:
				hasUpgrade = !string.IsNullOrEmpty(_currentShip.Upgrades[upgradeEntry.RarityLevel].Armour);
				break;
				
			case CMS.SchematicType.Engine:
				hasUpgrade = !string.IsNullOrEmpty(_currentShip.Upgrades[upgradeEntry.RarityLevel].Engine);				
				break;
				
			case CMS.SchematicType.Thrusters:
				hasUpgrade = !string.IsNullOrEmpty(_currentShip.Upgrades[upgradeEntry.RarityLevel].Thrusters);
				break;
				
			case CMS.SchematicType.Weapons:
				hasUpgrade = !string.IsNullOrEmpty(_currentShip.Upgrades[upgradeEntry.RarityLevel].Weapons);
				break;
			}
		}
		
		if (hasUpgrade)
		{
			if(upgradeEntry.RarityLevel == _currentShip.CmsDef.RarityUpgradePathway[_currentShip.CmsDef.RarityUpgradePathway.Length-1].UpgradeEntry.RarityLevel)
			{
				// last column as well, max level
				schematicButton.SetState(SchematicButton.State.MaxLevel);
			}
			
			schematicButton.HasUpgrade = true;
			
			// Only schematics at or above the next rarity count toward unlocking the ability. With
			// ship level 2, a type whose highest installed schematic is rarity 3 counts, but one
			// that stops at rarity 2 does not.
			if(upgradeEntry.RarityLevel >= _currentShip.RarityUpgradeLevel+1)
			{
				purchasedSchematicsCount++;
			}
		}
		else
		{
			// Price and rarity are written for every non-installed column, so after the descending
			// loop they hold the lowest such column above the highest installed one.
			schematicButton.SetPrice(schematicCost.SoftCurrencyCost);
			schematicButton.SetRarity(upgradeEntry.RarityLevel);
			
			// Find a matching schematic in the inventory
			IEnumerable<ShipSchematic> schematics = User.Instance.Inventory.ShipSchematics
				.Where(item => item.IsGolden == _currentShip.IsMothership)
					.Where(item => item.Rarity.NumberOfStars == upgradeEntry.RarityLevel)
					.Where(item => item.Type == buttonType);
			
			// The filtered query is copied to a list so its count and first element can be read
			// without running the filters again.
			List<ShipSchematic> possibleSchematics = new List<ShipSchematic>();
			
			foreach(ShipSchematic schematic in schematics)
			{
				possibleSchematics.Add(schematic);
			}
			
			// Golden schematics match only motherships, and the match also needs equal star count
			// and type; with several matches, the first one in inventory order is the one
			// installed.
			if(possibleSchematics.Count > 0)
			{
				schematicButton.SetState(SchematicButton.State.Owned);
				// The purchase handler looks this ID up in the inventory, so it must come from an
				// inventory item as it does here.
				schematicButton.SchematicID = possibleSchematics[0].Id;
				schematicButton.SetIcon(possibleSchematics[0].Icon);
			}
			else
			{
				// With no owned match, the icon comes from the first CMS schematic definition
				// matching golden flag, stars and type, so the player sees what they are missing.
				var values = MainController.Instance.CMSData.ShipSchematicData
					.Where(item => item.Value.IsGolden == _currentShip.IsMothership)
						.Where(item => item.Value.Rarity.NumberOfStars == upgradeEntry.RarityLevel)
						.Where(item => item.Value.Type == buttonType);
				
				if(values != null)
				{
					foreach(KeyValuePair<string, ShipSchematic> pair in values)
					{
						schematicButton.SetIcon(pair.Value.Icon);
						break;
					}
				}
				
				schematicButton.SetState(SchematicButton.State.NotOwned);
			}
		}
	}

	/// <summary>
	/// Hides this overlay and shows the upgrade UI stored in _shipUpgradeUI in its place.
	/// </summary>
	private void HandleBackButtonClick()
	{
		AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Click, 1.0f);
		gameObject.SetActive(false);
		_shipUpgradeUI.SetActive(true);
	}

	private void HandleInventoryButtonClick()
	{
		AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Click, 1.0f);

		// Opens the inventory filtered by the ship's mothership flag; deletions there reach
		// RefreshShip through the event wired in Awake.
		_schematicInventory.Open(_currentShip.IsMothership);
	}
	
	/// <summary>
	/// Shows a stat preview for the clicked schematic: all bars are zeroed, then the one bar for
	/// this schematic's type is set to the stat the ship would have at the button's rarity.
	/// </summary>
	private void HandleSchematicButtonClick(tk2dUIItem uiItem)
	{
		AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Click, 1.0f);
		SchematicButton schematicButton = uiItem as SchematicButton;
		SchematicType type = schematicButton.SchematicType;

		_shipStats.SetBarStat("max_health", 0.0f, true);
		_shipStats.SetBarStat("max_turning_speed", 0.0f, true);
		_shipStats.SetBarStat("max_max_speed", 0.0f, true);
		_shipStats.SetBarStat("max_rate_of_fire", 0.0f, true);
		_shipStats.SetBarStat("max_projectile_damage", 0.0f, true);
		
		CMS.ShipBaseStatsData shipBaseStatsData = MainController.Instance.CMSData.ShipBaseStatsData;
		
		switch(type)
		{
		case CMS.SchematicType.Armour:
		{
			// Preview health is the ship's CMS health times the global base_health value plus
			// rarity times the health bonus. Example: health 2, base 50, rarity 3, bonus 10 gives
			// 2 * 50 + 3 * 10 = 130.
			float baseStatsHealth = CMS.ShipBattleShipBaseStatsUtils.GetBaseStatsForID(shipBaseStatsData, "base_health");
			float health = type == SchematicType.Armour ? _currentShip.CmsDef.Health * baseStatsHealth + schematicButton.Rarity*_currentShip.CmsDef.UpgradeHealthBonus : _currentShip.MaxHealth;
			_shipStats.SetBarStat("max_health", health, true);
		}
			break;
		case CMS.SchematicType.Engine:
		{
			float baseStatsSpeed = CMS.ShipBattleShipBaseStatsUtils.GetBaseStatsForID(shipBaseStatsData, "base_max_speed");
			float speed = type == SchematicType.Engine ? _currentShip.CmsDef.MaxSpeed * baseStatsSpeed + schematicButton.Rarity*_currentShip.CmsDef.UpgradeSpeedBonus : _currentShip.MaxSpeed;
			_shipStats.SetBarStat("max_max_speed", speed, true);
		}
			break;
		case CMS.SchematicType.Thrusters:
		{
			float baseStatsTurning = CMS.ShipBattleShipBaseStatsUtils.GetBaseStatsForID(shipBaseStatsData, "base_turning_speed");
			float turning = type == SchematicType.Thrusters ? _currentShip.CmsDef.TurningSpeed * baseStatsTurning + schematicButton.Rarity*_currentShip.CmsDef.UpgradeTurningSpeedBonus : _currentShip.MaxTurningSpeed;
			_shipStats.SetBarStat("max_turning_speed", turning, true);
		}
			break;
		case CMS.SchematicType.Weapons:
		{
			// Weapons follows the same pattern, using the gun's projectile damage scaled by
			// base_projectile_damage plus rarity times the damage bonus.
			float baseStatsDamage = type == SchematicType.Weapons ? CMS.ShipBattleShipBaseStatsUtils.GetBaseStatsForID(shipBaseStatsData, "base_projectile_damage") : _currentShip.MaxDamage;
			float damage = _currentShip.CmsDef.Gun.ProjectileDamage * baseStatsDamage + schematicButton.Rarity*_currentShip.CmsDef.UpgradeDamageBonus;
			_shipStats.SetBarStat("max_projectile_damage", damage, true);
		}
			break;
		}
	}

	/// <summary>
	/// Installs the schematic the button refers to after a confirmation prompt; an unowned button
	/// only gets a notice prompt.
	/// </summary>
	private void HandleSchematicPurchaseButtonClick(SchematicButton schematicButton)
	{
		AudioLib.Instance.PlayOneShotSFX(GlobalAudio.Instance.Confirm, 1.0f);

		if(!schematicButton.IsOwned)
		{	
			MainController.Instance.PopupController.ShowPrompt(CMS.LocalisedStringsUtils.FindStringForKey("schematic_not_owned"), CMS.LocalisedStringsUtils.FindStringForKey("label_ok"));
			return;
		}
		
		// First throws if no inventory schematic has this ID, so the button's SchematicID must be
		// one set from the current inventory by the last SetShip.
		CMS.ShipSchematic schematic = User.Instance.Inventory.ShipSchematics.First(item => item.Id == schematicButton.SchematicID);

		string title = CMS.LocalisedStringsUtils.FindStringForKey("schematic_upgrade_title");
		string body = CMS.LocalisedStringsUtils.FindStringForKey("install_item").Replace("[item]", schematic.Name); 
		string cost = schematicButton.Price.ToString();
		CMS.ObsatiaAssetDefinition icon = schematic.Icon;

		// The confirm callback reads the button's fields when the player confirms, not when the
		// prompt opens, so a redraw in between changes what is bought.
		MainController.Instance.PopupController.ShowPrompt(title, body, cost, CMS.LocalisedStringsUtils.FindStringForKey("label_install"), 
			()=>
			{
				// Golden schematics go to the mothership endpoint, which takes no ship ID; all
				// others are installed on the button's ship.
				if (schematicButton.IsGolden)
				{
					PurchaseGoldenSchematicUpgrade(schematicButton.SchematicID, schematicButton.Price);
				}
				else
				{
					PurchaseSchematicUpgrade(schematicButton.ShipID, schematicButton.SchematicID, schematicButton.Price);
				}
			}, 
			
			CMS.LocalisedStringsUtils.FindStringForKey("label_cancel"), null, true, icon);
	}

	/// <summary>
	/// Sends a one-schematic install request; everything after it happens in the success callback.
	/// </summary>
	private void PurchaseSchematicUpgrade(string shipID, string schematicID, int price)
	{
		MainController.Instance.GameAPI.PurchaseSchematicUpgrade(shipID, new ShipSchematicUpgradeRequest
		{
			Schematics = new List<string>
			{
				schematicID
			}
		},
			(ShipSchematicUpgradeResponse response) =>
			
			{
				AnalyticsController.SoftPurchase(User.Instance.Profile.GetCoins(), "soft", schematicID, price, "schematic");
				AudioLib.Instance.PlayOneShotSFX(_upgradeClip, 1.0f);
				
				// The profile, ship and inventory are parsed before SetShip, because the redraw
				// reads the user's inventory and the ship's upgrades.
				User.Instance.ParseUserProfileResponse(response.UserProfileResponse);
				User.Instance.ParseShip(response.ShipResponse);
				User.Instance.Inventory.ParseResponse(response.UserInventoryResponse);
				if (response.QuestsUpdate != null)
				{
					User.Instance.ParseQuestsUpdateResponse(response.QuestsUpdate);
				}

				// Animates the masks, so a newly filled channel slides open.
				SetShip(_currentShip);
				
				TopBar.Instance.UpdateValues(); 
				
				// Must run after SetShip, since it reads the ability button state that SetShip has
				// just recalculated.
				ShowPopupIfNewAbilityUnlocked();
				
				QuestController.ShipUpgraded(response.QuestsUpdate);

				if (response.QuestsUpdate != null)
				{
					User.Instance.ParseQuestsUpdateResponse(response.QuestsUpdate);
				}
			});
	}
	
	/// <summary>
	/// Shows the unlocked prompt whenever the ability button is Unlocked after a redraw.
	/// </summary>
	private void ShowPopupIfNewAbilityUnlocked()
	{
		if (_abilityUpgradeButton.ButtonState != AbilityUpgradeButton.State.Unlocked)
		return;

		MainController.Instance.PopupController.ShowPrompt(CMS.LocalisedStringsUtils.FindStringForKey("ability_upgrade_unlocked"), CMS.LocalisedStringsUtils.FindStringForKey("label_continue"));
	}

	/// <summary>
	/// Same flow as PurchaseSchematicUpgrade, but for golden schematics on the mothership, whose
	/// ship data is parsed with the mothership flag.
	/// </summary>
	private void PurchaseGoldenSchematicUpgrade(string schematicID, int price)
	{
		MainController.Instance.GameAPI.PurchaseGoldenSchematicUpgrade( new MothershipSchematicUpgradeRequest
		{
			GoldenSchematics = new List<string>
			{
				schematicID
			}
		},
			(MothershipSchematicUpgradeResponse response) =>
			
			{
				AnalyticsController.SoftPurchase(User.Instance.Profile.GetCoins(), "soft", schematicID, price, "golden_schematic");
				AudioLib.Instance.PlayOneShotSFX(_upgradeClip, 1.0f);
				
				User.Instance.ParseUserProfileResponse(response.UserProfileResponse);
				User.Instance.ParseShip(response.MothershipResponse, true);
				User.Instance.Inventory.ParseResponse(response.UserInventoryResponse);
				
				SetShip(_currentShip);
				
				TopBar.Instance.UpdateValues(); 
				
				ShowPopupIfNewAbilityUnlocked();
				
				MainController.Instance.AchievementsController.CompleteAchievement(MainController.Instance.AchievementsController.ACHIEVEMENT_ID_8);

				QuestController.ShipUpgraded(response.QuestsUpdate);

				if (response.QuestsUpdate != null)
				{
					User.Instance.ParseQuestsUpdateResponse(response.QuestsUpdate);
				}
			});
	}
	
	private void HandleAbilityButtonClick(tk2dUIItem uiItem)
	{
		
	}

	/// <summary>
	/// Locked shows the instructions and MaxLevel does nothing; only an Unlocked button reaches the
	/// confirmation prompt.
	/// </summary>
	private void HandlePurchaseAbilityButtonClick(AbilityUpgradeButton abilityUpgradeButton)
	{
		if(abilityUpgradeButton.ButtonState == AbilityUpgradeButton.State.Locked)
		{	
			MainController.Instance.PopupController.ShowPrompt(CMS.LocalisedStringsUtils.FindStringForKey("ship_ability_upgrade_instructions"), CMS.LocalisedStringsUtils.FindStringForKey("label_ok"));
			return;
		}
		
		if(abilityUpgradeButton.ButtonState == AbilityUpgradeButton.State.MaxLevel)
		{
			return;
		}
		
		// First cannot fail here for a button that SetShip drew, because MaxLevel, the case with
		// no next entry, has already returned.
		CMS.RarityUpgradePathway upgrade = _currentShip.CmsDef.RarityUpgradePathway.First(item => item.UpgradeEntry.RarityLevel == _currentShip.RarityUpgradeLevel+1);
		
		string title = CMS.LocalisedStringsUtils.FindStringForKey("ability_upgrade_title");
		string body = upgrade.UpgradeEntry.AbilityRef == null ? CMS.LocalisedStringsUtils.FindStringForKey("ship_upgrade_extra_cargo_slot") : upgrade.UpgradeEntry.AbilityRef.Name; 
		// Analytics gets the ability ID, or "cargo_slot" when the upgrade has no ability.
		string upgradeId = upgrade.UpgradeEntry.AbilityRef == null ? "cargo_slot" : upgrade.UpgradeEntry.AbilityRef.Id;
		string itemName = CMS.LocalisedStringsUtils.FindStringForKey("install_item").Replace("[item]", body); 
		string cost = abilityUpgradeButton.Price.ToString();
		CMS.ObsatiaAssetDefinition icon = upgrade.UpgradeEntry.AbilityRef != null ? upgrade.UpgradeEntry.AbilityRef.Icon : null;
		
		MainController.Instance.PopupController.ShowPrompt(title, itemName, cost, CMS.LocalisedStringsUtils.FindStringForKey("label_install"), 
			()=>
			{
				if(abilityUpgradeButton.IsMothership)
				{
					// The button's Rarity holds the ship's level + 1, set by SetShip, so the
					// request asks for the next rarity level.
					PurchaseMothershipAbilityUpgrade(abilityUpgradeButton.Rarity, abilityUpgradeButton.Price, upgradeId); 
				}
				else
				{
					PurchaseAbilityUpgrade(abilityUpgradeButton.ShipID, abilityUpgradeButton.Rarity, abilityUpgradeButton.Price, upgradeId); 
				}
			}, 
			
			CMS.LocalisedStringsUtils.FindStringForKey("label_cancel"), null, true, icon);
	}
	
	/// <summary>
	/// Buys the next ability rarity for a regular ship; the overlay is not redrawn here but in
	/// ShipUpgradeAnimationDone.
	/// </summary>
	private void PurchaseAbilityUpgrade(string shipID, int rarityLevel, int price, string upgradeId)
	{
		MainController.Instance.GameAPI.PurchaseAbilityUpgrade(shipID, new  ShipAbilityUpgradeRequest{RarityLevel = rarityLevel},
			(ShipAbilityUpgradeResponse response) =>
			
			{
				AnalyticsController.SoftPurchase(User.Instance.Profile.GetCoins(), "soft", upgradeId, price, "ability_upgrade");
				AudioLib.Instance.PlayOneShotSFX(_upgradeClip, 1.0f);
				
				User.Instance.ParseUserProfileResponse(response.UserProfileResponse);
				User.Instance.ParseShip(response.ShipResponse);

				// The grey-out shown here stays up until ShipUpgradeAnimationDone hides it.
				MainController.Instance.PopupController.ShowGreyOut();
                ShipUpgradeAnimation anim = Instantiate(ShipUpgradeAnimationPrefab);
                // Receives this overlay along with the ship definition and the purchased rarity.
                anim.Init(_currentShip.CmsDef, rarityLevel, this);

				TopBar.Instance.UpdateValues(); 
				
				MainController.Instance.AchievementsController.CompleteAchievement(MainController.Instance.AchievementsController.ACHIEVEMENT_ID_7);

				QuestController.ShipAbilityUpgraded(response.QuestsUpdate);

				if (response.QuestsUpdate != null)
				{
					User.Instance.ParseQuestsUpdateResponse(response.QuestsUpdate);
				}
			});
	}

	/// <summary>
	/// Mothership version of PurchaseAbilityUpgrade: no ship ID is sent and the ship is parsed with
	/// the mothership flag.
	/// </summary>
	private void PurchaseMothershipAbilityUpgrade(int rarityLevel, int price, string upgradeId)
	{
		MainController.Instance.GameAPI.PurchaseMothershipAbilityUpgrade( new MothershipAbilityUpgradeRequest{RarityLevel = rarityLevel},
			(MothershipAbilityUpgradeResponse response) =>
			
			{
				AnalyticsController.SoftPurchase(User.Instance.Profile.GetCoins(), "soft", upgradeId, price, "ability_upgrade");
				AudioLib.Instance.PlayOneShotSFX(_upgradeClip, 1.0f);
				
				User.Instance.ParseUserProfileResponse(response.UserProfileResponse);
				User.Instance.ParseShip(response.MothershipResponse, true);

				MainController.Instance.PopupController.ShowGreyOut();
                ShipUpgradeAnimation anim = Instantiate(ShipUpgradeAnimationPrefab);
                anim.Init(_currentShip.CmsDef, rarityLevel, this);

				TopBar.Instance.UpdateValues(); 
				
				MainController.Instance.AchievementsController.CompleteAchievement(MainController.Instance.AchievementsController.ACHIEVEMENT_ID_7);

				QuestController.ShipAbilityUpgraded(response.QuestsUpdate);

				if (response.QuestsUpdate != null)
				{
					User.Instance.ParseQuestsUpdateResponse(response.QuestsUpdate);
				}
			});
	}

	public void CloseInventory()
	{
		_schematicInventory.Close();
	}

    /// <summary>
    /// Ends an ability purchase: removes the grey-out and redraws with animated masks so the
    /// overlay shows the new rarity.
    /// </summary>
    public void ShipUpgradeAnimationDone()
    {
		MainController.Instance.PopupController.HideGreyOut();

        MainController.Instance.PopupController.HideGreyOut();

        SetShip( _currentShip );
    }
}
