/*
 * Registers AssetBundleDefinition records under "proc_gen_asset_bundles", stored by string key in
 * ProcGenAssetBundleData.
 */
namespace CMS
{
    [Rennelor.Tools.CMSKey("proc_gen_asset_bundles")]
    public class ProcGenAssetBundle : AssetBundleDefinition
    {
    }

    public class ProcGenAssetBundleData : System.Collections.Generic.Dictionary<string, ProcGenAssetBundle>
    { }
}
