/*
 * Four schematic kinds, Armour as 0 through Weapons as 3.
 */
namespace CMS
{
    public enum SchematicType
    {
        Armour,
        Engine,
        Thrusters,
        Weapons
    }
}
