/*
 * Defines two CMSDataGroup records: a store item with three product ids and an icon, and store
 * settings holding one integer. Only store items get a string-keyed dictionary.
 */
using System.Collections.Generic;
using Rennelor.Tools;
using UnityEngine;

namespace CMS
{
	public class StoreItemData : Dictionary<string, StoreItem>{}

	[CMSKey("store_items", false)]
	public class StoreItem : CMSDataGroup
	{
        /// <summary>
        /// These are the same three product id keys that StarterPack uses.
        /// </summary>
        [CMSField("production_product_id")]
        public string ProductionProductId { get; private set; }
        [CMSField("ios_production_product_id")]
        public string IOSProductionProductId { get; private set; }
        [CMSField("sandbox_product_id")]
        public string SandboxProductId { get; private set; }
        [CMSField("icon")]
        public ObsatiaAssetDefinition Icon { get; private set; }
    }

    [CMSKey("store_settings", false)]
    public class StoreSettings : CMSDataGroup
    {
        [CMSField("time_new_content")]
        public int TimeNewContent { get; private set; }
    }
}
