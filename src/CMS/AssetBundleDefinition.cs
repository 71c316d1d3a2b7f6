using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// An asset bundle to fetch: its address and the version the bundle cache keeps it under.
    /// </summary>
    public class AssetBundleDefinition : CMSDataGroup
    {
        [CMSField("url")]
        public string URL { get; private set; }

        [CMSField("version")]
        public int Version { get; private set; }
    }
}
