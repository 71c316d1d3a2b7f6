using System.Collections.Generic;
using BountyStars.Api.State.Bounties;
using BountyStars.Api.State.Bounties.Responses;
using BountyStars.UserModel;
using UnityEngine;

/// <summary>
/// The team on the bounty: the mothership and up to three ships, each with the crew member
/// flying it, in slot order.
/// </summary>
public class MissionShips
{
    private class Slot
    {
        public BountyCrewPosition Position;
        public Ship Ship;
        public CrewMember Crew;
    }

    private readonly List<Slot> _slots = new List<Slot>();

    public MissionShips()
    {
    }

    /// <summary>
    /// Fills the slots from the bounty's crew, taking the ships and crew from the user's, and sets
    /// their health to what the bounty left them with.
    /// </summary>
    public MissionShips(BountyCrewResponse bountyCrew, Dictionary<string, Ship> ships, Dictionary<string, CrewMember> crew)
    {
        AddSlot(BountyCrewPosition.Mothership, bountyCrew.MotherShip, ships, crew);
        AddSlot(BountyCrewPosition.Ship1, bountyCrew.Ship1, ships, crew);
        AddSlot(BountyCrewPosition.Ship2, bountyCrew.Ship2, ships, crew);
        AddSlot(BountyCrewPosition.Ship3, bountyCrew.Ship3, ships, crew);
    }

    /// <summary>
    /// The ships in the given order, each flown by the crew member at its index: the mothership
    /// in the mothership's slot, the others in Ship1 to Ship3.
    /// </summary>
    public MissionShips(CrewMember[] crew, Ship[] ships)
    {
        var nextPosition = BountyCrewPosition.Ship1;
        for (int i = 0; i < ships.Length; i++)
        {
            _slots.Add(new Slot
            {
                Position = ships[i].IsMothership ? BountyCrewPosition.Mothership : nextPosition++,
                Ship = ships[i],
                Crew = crew[i]
            });
        }
    }

    private void AddSlot(BountyCrewPosition position, BountyCrewMemberResponse member, Dictionary<string, Ship> ships, Dictionary<string, CrewMember> crew)
    {
        if (member == null || string.IsNullOrEmpty(member.ShipId))
        {
            return;
        }
        if (!ships.ContainsKey(member.ShipId))
        {
            Debug.LogErrorFormat("Bounty crew slot {0} names ship '{1}', which the user does not own", position, member.ShipId);
            return;
        }
        var slot = new Slot { Position = position, Ship = ships[member.ShipId] };
        slot.Ship.Health = member.ShipHp;
        if (!string.IsNullOrEmpty(member.CrewId) && crew.ContainsKey(member.CrewId))
        {
            slot.Crew = crew[member.CrewId];
            slot.Crew.Health = member.CrewHp;
        }
        _slots.Add(slot);
    }

    public Ship[] GetAllShips()
    {
        var ships = new List<Ship>();
        foreach (Slot slot in _slots)
        {
            ships.Add(slot.Ship);
        }
        return ships.ToArray();
    }

    /// <summary>
    /// The crew in slot order; a slot flown by no crew member of the user's adds none.
    /// </summary>
    public List<CrewMember> GetAllCrew()
    {
        var crew = new List<CrewMember>();
        foreach (Slot slot in _slots)
        {
            if (slot.Crew != null)
            {
                crew.Add(slot.Crew);
            }
        }
        return crew;
    }

    /// <summary>
    /// Each slot's ship health, rounded down, keyed by slot.
    /// </summary>
    public Dictionary<BountyCrewPosition, int> GetShipStatus()
    {
        var status = new Dictionary<BountyCrewPosition, int>();
        foreach (Slot slot in _slots)
        {
            status[slot.Position] = (int)slot.Ship.Health;
        }
        return status;
    }

    public Dictionary<BountyCrewPosition, int> GetCrewStatus()
    {
        var status = new Dictionary<BountyCrewPosition, int>();
        foreach (Slot slot in _slots)
        {
            if (slot.Crew != null)
            {
                status[slot.Position] = (int)slot.Crew.Health;
            }
        }
        return status;
    }
}
