/*
 * Declares ship asset bundle entries, kept under "ship_assetbundles" and held in a string-keyed
 * dictionary.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ShipAssetBundleData : Dictionary<string, ShipAssetBundle> { }

    [CMSKey("ship_assetbundles")]
    public class ShipAssetBundle : AssetBundleDefinition { }
}
