/*
 * Defines a starter pack image record with banner and icon asset definitions, plus a string-keyed
 * dictionary of such records.
 */
using Rennelor.Tools;

namespace CMS
{
	public class StarterPackImageData : System.Collections.Generic.Dictionary<string, StarterPackImage>{}

	[CMSKey("starter_pack_images", false)]
	public class StarterPackImage : CMSDataGroup
	{
		[CMSField("image_banner")]
		public ObsatiaAssetDefinition ImageBanner;
		[CMSField("image_icon")]
		public ObsatiaAssetDefinition ImageIcon;
	}
}
