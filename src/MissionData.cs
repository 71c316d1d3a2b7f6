using System;
using System.Collections.Generic;
using BountyStars.Api.State.Bounties;
using BountyStars.Api.State.Bounties.Requests;
using BountyStars.Api.State.Bounties.Responses;
using BountyStars.Api.State.Campaigns.Requests;
using BountyStars.Api.State.Errors.Responses;
using BountyStars.UserModel;

/// <summary>
/// The bounty being hunted, if any: its state and the team on it. Steps of the hunt go to the
/// server from here.
/// </summary>
public class MissionData
{
    public BountyData BountyData { get; private set; }
    public MissionShips Ships { get; private set; }

    /// <summary>
    /// bounty is the campaign's bounty, null when there is none.
    /// </summary>
    public MissionData(BountyResponse bounty, Dictionary<string, Ship> ships, Dictionary<string, CrewMember> crew)
    {
        if (bounty != null)
        {
            BountyData = new BountyData(bounty);
            Ships = bounty.BountyCrew != null ? new MissionShips(bounty.BountyCrew, ships, crew) : new MissionShips();
        }
        else
        {
            Ships = new MissionShips();
        }
    }

    public bool IsActive
    {
        get { return BountyData != null && BountyData.IsActive(); }
    }

    /// <summary>
    /// Sends one step of the hunt on the given node (the current node when null). The arguments
    /// after the node follow StepDataRequest's order; includeStatus adds the team's crew and ship
    /// health. The server's answer updates the bounty before onComplete hears of it.
    /// </summary>
    public void SubmitBountyStep(BountyStepType stepType, int? nodeId, BountyStepOutcome outcome, string decision, bool includeStatus, List<string> cluesDiscovered, List<CargoRequest> addCargo, List<CargoRequest> removeCargo, List<TemporaryCrewMemberRequest> temporaryCrew, Action<BountyResponse> onComplete, Func<ErrorResponse, bool> onError)
    {
        var stepData = new StepDataRequest
        {
            RollCount = BountyData.GetRollCount(),
            Outcome = outcome,
            Decision = decision
        };
        if (includeStatus)
        {
            stepData.CrewStatus = Ships.GetCrewStatus();
            stepData.ShipStatus = Ships.GetShipStatus();
        }
        if (cluesDiscovered != null)
        {
            stepData.CluesDiscovered = cluesDiscovered;
        }
        if (addCargo != null)
        {
            stepData.AddCargo = addCargo;
        }
        if (removeCargo != null)
        {
            stepData.RemoveCargo = removeCargo;
        }
        if (temporaryCrew != null)
        {
            stepData.TemporaryCrew = temporaryCrew;
        }
        var request = new BountyStepRequest
        {
            StepId = BountyData.TakeNextStepId(),
            NodeId = nodeId.HasValue ? nodeId.Value : BountyData.GetCurrentNodeId(),
            StepType = stepType,
            StepData = stepData,
            RollCount = BountyData.GetRollCount()
        };
        MainController.Instance.GameAPI.SubmitBountyStep(request, delegate (BountyResponse bounty)
        {
            BountyData.ParseResponse(bounty);
            if (onComplete != null)
            {
                onComplete(bounty);
            }
        }, onError);
    }

    public StarMapData StarMapData { get; private set; }
    public BountyProfile BountyProfile { get; private set; }

    /// <summary>
    /// For simulated battles: the team is the given ships, each flown by the crew member at the
    /// same index, and the hunt starts over with a fresh bounty.
    /// </summary>
    public void Debug_SetPlayerData(CrewMember[] crew, Ship[] ships)
    {
        Ships = new MissionShips(crew, ships);
        BountyData = new BountyData(new BountyResponse());
    }

    public void Debug_AssignNavData(int bountyNodeId, int startNodeId, StarMapNode[] nodes, StarMapZone[] zones)
    {
        StarMapData = new StarMapData();
        StarMapData.Debug_Init(bountyNodeId, startNodeId, nodes, zones);
    }

    public void Debug_StartMission(BountyProfile bountyProfile)
    {
        BountyProfile = bountyProfile;
        BountyData.SetActive(true);
    }
}
