using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CharacterPartsData : Dictionary<string, CharacterParts> { }

    /// <summary>
    /// One part a character can be built with; a parts group lists the ones to choose from.
    /// </summary>
    [CMSKey("character_parts")]
    public class CharacterParts : CMSDataGroup
    {
    }
}
