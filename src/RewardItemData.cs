/// \file RewardItemData.cs
/////////////////////////////////////////////////////////////////////////////////
///
/// Simple class to hold in memory a reward item
///
/////////////////////////////////////////////////////////////////////////////////

using CMS;

/// <summary>
/// Holds one reward whose ItemType selects which of the item fields the getters read.
/// </summary>
public class RewardItemData
{
	/// <summary>
	/// Only the field matching ItemType is read; the other item fields are never touched by these
	/// methods.
	/// </summary>
	public EvolutionItem EvolutionItem;
	public XpItem ExperienceItem;
	public ShipSchematic ShipSchematic;
    public CrewMemberDefinition CrewMember;
    public PlayerShip Ship;

	public RewardItemData.Type ItemType;

	public enum Type
	{
		EvolutionItem,
		ExperienceItem,
		ShipSchematic,
        CrewMember,
        Ship
	}

	/// <summary>
	/// Returns the Name of the field picked by ItemType, so that field must be non-null; for
	/// example, ItemType Ship reads Ship.Name.
	/// </summary>
	public string GetItemName ()
	{
		switch (ItemType)
		{
            case RewardItemData.Type.EvolutionItem:
                return EvolutionItem.Name;
            case RewardItemData.Type.ExperienceItem:
                return ExperienceItem.Name;
            case RewardItemData.Type.ShipSchematic:
                return ShipSchematic.Name;
            case Type.CrewMember:
                return CrewMember.Name;
            case Type.Ship:
                return Ship.Name;
            // Reached only for a value outside the enum, such as a cast integer; the result is
            // then empty.
            default:   
                return string.Empty;
		}
	}

	/// <summary>
	/// Returns a localised label for the kind of item, looked up by a fixed key, not text from the
	/// item itself.
	/// </summary>
	public string GetTypeDescription ()
	{
		switch (ItemType)
		{
            case RewardItemData.Type.EvolutionItem:
                return LocalisedStringsUtils.FindStringForKey("evolution_item_short_label");
            case RewardItemData.Type.ExperienceItem:
                return LocalisedStringsUtils.FindStringForKey("experience_item_short_label");
            case RewardItemData.Type.ShipSchematic:
                return LocalisedStringsUtils.FindStringForKey("ship_schematic_short_label");
            case RewardItemData.Type.CrewMember:
                // Crew members and ships reuse title and description keys rather than short label
                // keys.
                return LocalisedStringsUtils.FindStringForKey("completion_new_crew_title");
            case Type.Ship:
                return LocalisedStringsUtils.FindStringForKey("gift_ship_description");
            default:
                return string.Empty;
		}
	}
}
