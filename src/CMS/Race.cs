/*
 * Defines a crew race under "races" with a name, a description and a reference to one
 * CrewBattleAmmoType; RaceData stores races by string key.
 */
using Rennelor.Tools;

namespace CMS
{
    [CMSKey("races")]
    public class Race : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }

        [CMSField("description")]
        public string Description { get; private set; }

        [CMSField("weakness")]
        [CMSReference]
        public CrewBattleAmmoType Weakness { get; private set; }
    }

    public class RaceData : System.Collections.Generic.Dictionary<string, Race> { }
}
