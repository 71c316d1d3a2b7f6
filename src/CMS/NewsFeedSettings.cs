using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// News feed settings, one object: where the feed is fetched from and the bounty rank from
    /// which it shows.
    /// </summary>
    [CMSKey("news_feed_settings")]
    public class NewsFeedSettings : CMSDataGroup
    {
        [CMSField("url")]
        public string Url { get; private set; }

        [CMSField("news_feed_appearance_level")]
        public int NewsFeedAppearanceLevel { get; private set; }
    }
}
