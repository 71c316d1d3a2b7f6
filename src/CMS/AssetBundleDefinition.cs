using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// An asset bundle to fetch: its address and the version the bundle cache keeps it under. The
    /// setters are protected, not private, so the parser can set them on the keyed subclasses.
    /// </summary>
    public class AssetBundleDefinition : CMSDataGroup
    {
        [CMSField("url")]
        public string URL { get; protected set; }

        [CMSField("version")]
        public int Version { get; protected set; }
    }
}
