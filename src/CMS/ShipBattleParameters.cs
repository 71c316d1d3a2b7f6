using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// What a ship battle asks of its blueprint, held inline: the tags a blueprint may carry.
    /// </summary>
    public class ShipBattleParameters : CMSDataCollection
    {
        [CMSField("blueprint_tags")]
        [CMSReference]
        public ShipBattleBlueprintTag[] BlueprintTags { get; private set; }
    }
}
