/*
 * Content for an XP item, kept by id in XpItemData: a display name, an icon held inline, and a
 * rarity resolved by reference.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class XpItemData : Dictionary<string, XpItem> { }

    [CMSKey("xp_items")]
    public class XpItem : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }

        [CMSField("icon")]
        public ItemIcon Icon { get; private set; }

        [CMSField("rarity")]
        [CMSReference]
        public Rarity Rarity { get; private set; }
    }
}
