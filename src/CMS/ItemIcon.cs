using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// The icon of an inventory item, held inline by the item.
    /// </summary>
    public class ItemIcon : CMSDataCollection
    {
        [CMSField("texture")]
        public ObsatiaAssetDefinition Texture { get; private set; }
    }
}
