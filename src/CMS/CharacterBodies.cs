using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CharacterBodiesData : Dictionary<string, CharacterBodies> { }

    /// <summary>
    /// Named by id only: a species refers to its bodies by reference.
    /// </summary>
    [CMSKey("character_bodies")]
    public class CharacterBodies : CMSDataGroup
    {
    }
}
