using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// Metagame event settings, one object: the bounty rank from which events are offered.
    /// </summary>
    [CMSKey("metagame_event_settings")]
    public class MetagameEventSettings : CMSDataGroup
    {
        [CMSField("level_threshold")]
        public int LevelThreshold { get; private set; }
    }
}
