using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// An inline pair of whole-number bounds; whether Max is included is up to the reader.
    /// </summary>
    public class MinMax : CMSDataCollection
    {
        [CMSField("min")]
        public int Min { get; private set; }

        [CMSField("max")]
        public int Max { get; private set; }
    }
}
