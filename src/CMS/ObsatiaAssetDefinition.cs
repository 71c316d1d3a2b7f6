using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// An asset held inline by its owner: where to download it, where it sits in the cache and how
    /// large it is (0 when the content names no file).
    /// </summary>
    public class ObsatiaAssetDefinition : CMSDataCollection
    {
        [CMSField("url")]
        public string URL { get; private set; }

        [CMSField("path")]
        public string Path { get; private set; }

        [CMSField("file_size")]
        public int FileSize { get; private set; }
    }
}
