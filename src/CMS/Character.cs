using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CharactersData : Dictionary<string, Character> { }

    /// <summary>
    /// How a crew member's model is put together: the rig it stands on, whether it is drawn as an
    /// enemy (facing the other way) and the weapon it holds. The model itself is named by the id in
    /// the crew member's bundle.
    /// </summary>
    [CMSKey("characters")]
    public class Character : CMSDataGroup
    {
        [CMSField("rig")]
        [CMSReference]
        public CharacterRig Rig { get; private set; }

        [CMSField("is_enemy")]
        public bool IsEnemy { get; private set; }

        [CMSField("weapon")]
        [CMSReference]
        public CrewWeapons Weapon { get; private set; }
    }
}
