using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewWeaponsData : Dictionary<string, CrewWeapons> { }

    /// <summary>
    /// How a weapon is held; the rig's animation controller is chosen by it. CMS values are the
    /// member names.
    /// </summary>
    public enum WeaponType
    {
        OneHanded,
        TwoHanded
    }

    /// <summary>
    /// A crew weapon; its model is named by its id in the crew member's bundle.
    /// </summary>
    [CMSKey("crew_weapons")]
    public class CrewWeapons : CMSDataGroup
    {
        [CMSField("weapon_type")]
        public WeaponType WeaponType { get; private set; }
    }
}
