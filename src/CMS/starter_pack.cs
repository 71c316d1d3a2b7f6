/*
 * Defines a starter pack record and a string-keyed dictionary of them, holding an unlock level, a
 * name, gifted hard currency, a duration, a referenced image and three store product ids.
 */
using System.Collections.Generic;
using Rennelor.Tools;
using UnityEngine;

namespace CMS
{
	public class StarterPackData : Dictionary<string, StarterPack>{}

	[CMSKey("starter_packs", false)]
	public class StarterPack : CMSDataGroup
	{
		/// <summary>
		/// These first members are public writable fields, while the product ids below are
		/// properties with private setters.
		/// </summary>
		[CMSField("unlocks_at_level")]
		public int UnlocksAtLevel;
		[CMSField("localised_pack_name")]
		public string Name;
		[CMSField("hard_currency_gifted")]
		public int HardCurrencyGifted;
		[CMSField("duration")]
		public int Duration;
		[CMSField("image")]
		[CMSReference(false)]
		public StarterPackImage Image;
        [CMSField("production_product_id")]
        public string ProductionProductId { get; private set; }
        [CMSField("ios_production_product_id")]
        public string IOSProductionProductId { get; private set; }
        [CMSField("sandbox_product_id")]
        public string SandboxProductId { get; private set; }
	}
}
