/*
 * Defines a ship schematic record as a CMSDataGroup whose properties carry CMSField keys and
 * private setters, plus a string-keyed dictionary of those records. Only Rarity is marked as a CMS
 * reference.
 */
using System.Xml.Serialization;
using Rennelor.Tools;

namespace CMS
{
    [CMSKey("ship_schematics", false)]
    public class ShipSchematic : CMSDataGroup
    {
        #region Public Variables

        [CMSField("name")]
        public string Name { get; private set; }
        [CMSField("description")]
        public string Description { get; private set; }
        [CMSField("rarity")]
        [CMSReference(false)]
        public Rarity Rarity { get; private set; }
        [CMSField("cc_sale")]
        public float CcSale { get; private set; }
        [CMSField("schematic_type")]
        public SchematicType Type { get; private set; }
        [CMSField("is_golden")]
        public bool IsGolden { get; private set; }
        [CMSField("icon")]
        public ObsatiaAssetDefinition Icon { get; private set; }
        #endregion Public Variables
    }

    /// <summary>
    /// Adds no members; it only names Dictionary&lt;string, ShipSchematic&gt; as its own type.
    /// </summary>
    public class ShipSchematicData : System.Collections.Generic.Dictionary<string, ShipSchematic> { }
}
