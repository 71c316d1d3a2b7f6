using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CharacterPartsGroupsData : Dictionary<string, CharacterPartsGroups> { }

    /// <summary>
    /// Named by id only: a species refers to its parts, eyes and hands by reference.
    /// </summary>
    [CMSKey("character_parts_groups")]
    public class CharacterPartsGroups : CMSDataGroup
    {
        [CMSField("parts")]
        [CMSReference]
        public CharacterParts[] Parts { get; private set; }
    }
}
