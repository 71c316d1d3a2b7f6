/*
 * Defines the tags a ship battle blueprint can carry, each with a description, held in a
 * string-keyed dictionary.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ShipBattleBlueprintTagsData : Dictionary<string, ShipBattleBlueprintTag> { }

    [CMSKey("shipbattle_blueprint_tags")]
    public class ShipBattleBlueprintTag : CMSDataGroup
    {
        [CMSField("description")]
        public string Description { get; private set; }
    }
}
