using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// Gacha settings, one object: the hard currency at which the hub flags the gacha.
    /// </summary>
    [CMSKey("gacha_settings")]
    public class GachaSettings : CMSDataGroup
    {
        [CMSField("hub_hc_alert")]
        public int HubHcAlert { get; private set; }
    }
}
