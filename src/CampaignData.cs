/*
 * Keeps the player's campaign state on the client: bounty rank, rank streak, jumps, credits, cargo
 * and the bounties already captured. It is built from a campaign reply, an event reply or empty
 * defaults. Jumps, credits and cargo live in a wrapped CampaignProtectedData store that most
 * methods forward to, while rank and streak are kept here. The ParseResponse overloads refresh the
 * state from later server replies and set IsMetagameEvent to match the kind of reply. Cargo edits
 * are sent to the server as bounty steps or trash requests, and listeners can subscribe to credit
 * and cargo changes.
 */
using BountyStars.Api.State;
using BountyStars.Api.State.Campaigns.Responses;
using BountyStars.Api.State.Events.Responses;
using BountyStars.Api.State.Bounties;
using CMS;
using Rennelor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class CampaignData
{
	/// <summary>
	/// One captured bounty, built by CaptureBounty from a server entry, with a display name that
	/// still carries the placeholder colour.
	/// </summary>
	public class CapturedBounty
	{
		public readonly int Rank;
		public readonly string SectorId;
		public readonly Color SectorColour;
		public readonly string BountyName;
		public readonly BountyVisuals BountyVisuals;

		public CapturedBounty(int rank, string sectorId, string bountyName, BountyVisuals visuals)
		{
			Rank = rank;
			SectorId = sectorId;
			BountyName = bountyName;
			BountyVisuals = visuals;
		}

		public string GetBountyNameWithColour(string colour)
		{
			// Swaps the colour "#FFFFFF" that CaptureBounty builds names with for the given colour.
			return BountyName.Replace("#FFFFFF", colour);
		}
	}

	private CampaignProtectedData _protectedData;

	private List<CapturedBounty> _capturedBounties;

	public bool IsMetagameEvent;

	public string MetagameEventId;

	public string MetagameEventSystemId;

	/// <summary>
	/// Both rank fields start at -1, and every constructor overwrites them, either directly or
	/// through SetCampaignData.
	/// </summary>
	private int _startingRankLevel = -1;

	private int _bountyRankStreak = -1;

	public int Seed { get; private set; }

	public CampaignData(CampaignResponse campaignResponse)
	{
		_protectedData = new CampaignProtectedData();
		_protectedData.PopulateCargo(campaignResponse.Cargo);
		// Must run after _protectedData exists, because SetCampaignData writes jumps and credits
		// into it.
		SetCampaignData(campaignResponse.BountyRank, campaignResponse.Streak, campaignResponse.JumpsRemaining, campaignResponse.CampaignCurrency);
		_capturedBounties = new List<CapturedBounty>();
		// Bounties are added in the reply's order, and ParseResponse relies on that order to
		// append only the new ones.
		foreach (PreviousBountyResponse previousBounty in campaignResponse.PreviousBounties)
		{
			CaptureBounty(previousBounty);
		}
		Seed = campaignResponse.Seed;
		IsMetagameEvent = false;
	}

	/// <summary>
	/// Empties jumps, credits and cargo for event play, but leaves rank, streak and the captured
	/// bounties as they were.
	/// </summary>
	public void ResetForEvent(string eventId, string system)
	{
		_protectedData.SetJumps(0);
		_protectedData.SetCredits(0);
		_protectedData.PopulateCargo(new List<CargoResponse>());
		IsMetagameEvent = true;
		MetagameEventId = eventId;
		MetagameEventSystemId = system;
	}

	public CampaignData(UserEventResponse eventResponse)
	{
		_protectedData = new CampaignProtectedData();
		_protectedData.PopulateCargo(eventResponse.Cargo);
		// Events start at rank 1 with streak 0, so GetCampaignBountyRankLevel gives 1 until the
		// streak grows.
		SetCampaignData(1, 0, eventResponse.JumpsRemaining, eventResponse.CampaignCurrency);
		_capturedBounties = new List<CapturedBounty>();
		IsMetagameEvent = true;
		MetagameEventId = eventResponse.EventId;
		MetagameEventSystemId = eventResponse.System;
	}

	/// <summary>
	/// Unlike the campaign overload, this one leaves the streak and the captured bounties
	/// untouched.
	/// </summary>
	public void ParseResponse(UserEventResponse userEventResponse)
	{
		_protectedData.SetJumps(userEventResponse.JumpsRemaining);
		_protectedData.SetCredits(userEventResponse.CampaignCurrency);
		_protectedData.PopulateCargo(userEventResponse.Cargo);
		IsMetagameEvent = true;
		MetagameEventId = userEventResponse.EventId;
		MetagameEventSystemId = userEventResponse.System;
	}

	public void ParseResponse(CampaignResponse campaignResponse)
	{
		_bountyRankStreak = campaignResponse.Streak;
		_protectedData.SetJumps(campaignResponse.JumpsRemaining);
		_protectedData.SetCredits(campaignResponse.CampaignCurrency);
		_protectedData.PopulateCargo(campaignResponse.Cargo);
		// Treats the server list as growing at its end, so only entries past the current count are
		// added. With 3 held and 5 in the reply, indices 3 and 4 are captured. A shorter reply
		// removes nothing.
		for (int i = _capturedBounties.Count; i < campaignResponse.PreviousBounties.Count; i++)
		{
			CaptureBounty(campaignResponse.PreviousBounties[i]);
		}
		IsMetagameEvent = false;
	}

	/// <summary>
	/// Defaults to rank 1 and streak 0, without setting jumps or credits in the new store.
	/// </summary>
	public CampaignData()
	{
		_protectedData = new CampaignProtectedData();
		_capturedBounties = new List<CapturedBounty>();
		_startingRankLevel = 1;
		_bountyRankStreak = 0;
	}

	public void SetCampaignData(int startingRank, int bountyRankStreak, int jumps, int credits)
	{
		_startingRankLevel = startingRank;
		_bountyRankStreak = bountyRankStreak;
		_protectedData.SetJumps(jumps);
		_protectedData.SetCredits(credits);
	}

	public void IncreaseBountyStreak()
	{
		_bountyRankStreak++;
	}

	private void CaptureBounty(PreviousBountyResponse bounty)
	{
		// Seeds UnityEngine.Random from the bounty's appearance, so any use of it while the
		// profile and name are built follows that seed. This also resets the global random state
		// for all other callers.
		UnityEngine.Random.seed = bounty.BountyAppearance.Seed;
		BountyProfile bountyProfile = BountyProfile.CreateFromResponse(bounty.SectorId, bounty.BountyAppearance);
		// The name parts are joined with line breaks and coloured "#FFFFFF", which
		// GetBountyNameWithColour later swaps out.
		string displayName = BountyProfile.GetDisplayName(bountyProfile.Forename, bountyProfile.Nickname, bountyProfile.Surname, "\n", "\n", "#FFFFFF");
		_capturedBounties.Add(new CapturedBounty(bounty.BountyRank, bounty.SectorId, displayName, BountyVisuals.CreateFromResponse(bounty.BountyAppearance)));
	}

	public List<CapturedBounty> GetCapturedBountiesInfo()
	{
		// Hands out the live list, not a copy, so edits by callers change this object.
		return _capturedBounties;
	}

	public int GetBountiesCaptured()
	{
		return _capturedBounties.Count;
	}

	public int GetStartingBountyRankLevel()
	{
		return _startingRankLevel;
	}

	public int GetBountyRankStreak()
	{
		return _bountyRankStreak;
	}

	public int GetCampaignBountyRankLevel()
	{
		// Adds the streak to the starting rank, so starting rank 3 with streak 2 gives 5.
		return GetStartingBountyRankLevel() + GetBountyRankStreak();
	}

	public void AddJumps(int jumps)
	{
		_protectedData.AddJumps(jumps);
	}

	public void RemoveJumps(int jumps)
	{
		_protectedData.RemoveJumps(jumps);
	}

	public int GetJumps()
	{
		return _protectedData.GetJumps();
	}

	public void SetCredits(int credits)
	{
		_protectedData.SetCredits(credits);
	}

	public void AddCredits(int credits)
	{
		_protectedData.AddCredits(credits);
	}

	public void RemoveCredits(int credits)
	{
		_protectedData.RemoveCredits(credits);
	}

	public int GetCredits()
	{
		return _protectedData.GetCredits();
	}

	public int GetCargoCount()
	{
		return _protectedData.GetCargoCount();
	}

	public ReadOnlyCollection<CargoItem> GetCargo()
	{
		return _protectedData.GetCargo();
	}

	/// <summary>
	/// Strictly more items than mothership slots. With 6 slots, 7 items are overloaded but 6 are
	/// not.
	/// </summary>
	public bool IsCargoOverloaded()
	{
		int cargoCount = _protectedData.GetCargoCount();
		int cargoSlots = User.Instance.GetMothership().CargoSlots;
		return cargoCount > cargoSlots;
	}

	/// <summary>
	/// Counts equality as full, so 6 items in 6 slots is full but not overloaded.
	/// </summary>
	public bool IsCargoFull()
	{
		int cargoCount = _protectedData.GetCargoCount();
		int cargoSlots = User.Instance.GetMothership().CargoSlots;
		return cargoCount >= cargoSlots;
	}

	public void TrashCargoItem(CargoItem cargoItem)
	{
		// Refused while a mission is active. Otherwise local cargo changes only once the server
		// reply reaches ParseResponse, and no failure handler is passed.
		if (!User.Instance.MissionData.IsActive)
		{
			Debug.Log("Trashing cargo item: " + cargoItem.Name);
			MainController.Instance.GameAPI.TrashCargoItems(new List<BountyStars.Api.State.Campaigns.Requests.CargoRequest>
			{
				cargoItem.ToRequest()
			}, delegate(CampaignResponse campaignResponse)
			{
				ParseResponse(campaignResponse);
			}, null);
		}
		else
		{
			Debug.LogError("Can not trash cargo items whilst a bounty is active");
		}
	}

	public void RemoveCargoItem(CargoItem cargoItem, bool makeServerCall = true)
	{
		// The step is submitted but not awaited, and the local removal below happens at once
		// either way. With makeServerCall false, only local cargo changes.
		if (makeServerCall)
		{
			List<BountyStars.Api.State.Campaigns.Requests.CargoRequest> removeCargo = new List<BountyStars.Api.State.Campaigns.Requests.CargoRequest>
			{
				cargoItem.ToRequest()
			};
			// The item goes in a different argument slot than in AddCargoItem, which is what marks
			// it as a removal rather than an addition.
			User.Instance.MissionData.SubmitBountyStep(BountyStepType.Shop, null, BountyStepOutcome.Neutral, null, false, null, null, removeCargo, null, null, null);
		}
		_protectedData.RemoveCargo(cargoItem);
	}

	public void AddCargoItem(CargoItem cargoItem, bool makeServerCall = true)
	{
		if (makeServerCall)
		{
			List<BountyStars.Api.State.Campaigns.Requests.CargoRequest> addCargo = new List<BountyStars.Api.State.Campaigns.Requests.CargoRequest>
			{
				cargoItem.ToRequest()
			};
			// Same Shop step with a Neutral outcome as a removal, with the item placed in the add
			// slot.
			User.Instance.MissionData.SubmitBountyStep(BountyStepType.Shop, null, BountyStepOutcome.Neutral, null, false, null, addCargo, null, null, null, null);
		}
		_protectedData.AddCargo(cargoItem);
	}

	public bool HasWeaponInCargo(ShipBattleWeapons cargoWeapon)
	{
		return _protectedData.HasWeaponInCargo(cargoWeapon);
	}

	public bool HasCrewConsumable()
	{
		return _protectedData.HasCrewConsumable();
	}

	public bool HasShipConsumable()
	{
		return _protectedData.HasShipConsumable();
	}

	public void RegisterOnCreditsChangedCallback(Action callback)
	{
		_protectedData.RegisterOnCreditsChangedCallback(callback);
	}

	public void RegisterOnCargoChangedCallback(Action callback)
	{
		_protectedData.RegisterOnCargoChangedCallback(callback);
	}

	public void RemoveOnCreditsChangedCallback(Action callback)
	{
		_protectedData.RemoveOnCreditsChangedCallback(callback);
	}

	public void ClearAllCallbacks()
	{
		_protectedData.ClearAllCallbacks();
	}

	public void ClearLootItems()
	{
		// Forwards to the store, which decides what counts as loot.
		_protectedData.ClearLootItems();
	}
}
