/*
 * Content for an evolution item, kept by id in EvolutionItemData: a display name and an icon held
 * inline.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class EvolutionItemData : Dictionary<string, EvolutionItem> { }

    [CMSKey("evolution_items")]
    public class EvolutionItem : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }

        [CMSField("icon")]
        public ItemIcon Icon { get; private set; }

        /// <summary>
        /// A rarity resolved by reference to another content object.
        /// </summary>
        [CMSField("rarity")]
        [CMSReference]
        public Rarity Rarity { get; private set; }
    }
}
