using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// Ship battle settings, one object: the radius of the radiation zone around the battle.
    /// </summary>
    [CMSKey("shipbattle_settings")]
    public class ShipBattleSettings : CMSDataGroup
    {
        [CMSField("radiation_radius")]
        public float RadiationRadius { get; private set; }
    }
}
