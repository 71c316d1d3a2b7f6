using BountyStars.Api.State.Campaigns;
using BountyStars.Api.State.Campaigns.Requests;
using BountyStars.Api.State.Campaigns.Responses;

/// <summary>
/// One item in the campaign's cargo hold, named by its content id.
/// </summary>
public class CargoItem
{
    public readonly CargoType Type;
    public readonly string Name;

    public CargoItem(CargoType type, string name)
    {
        Type = type;
        Name = name;
    }

    public CargoItem(CargoResponse response) : this(response.Type, response.ContentId)
    {
    }

    /// <summary>
    /// Weapons are used up in ship battles and consumables in crew battles; everything else is
    /// loot carried home.
    /// </summary>
    public bool IsLoot
    {
        get { return Type != CargoType.Weapon && Type != CargoType.CrewBattleConsumable; }
    }

    public CargoRequest ToRequest()
    {
        return new CargoRequest { Type = Type, ContentId = Name };
    }
}
