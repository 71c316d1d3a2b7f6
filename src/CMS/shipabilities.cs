/*
 * Defines ship abilities kept under the "shipbattle_ship_abilities" key, and ShipAbilitiesData, a
 * string-keyed dictionary of them. Each ability carries its kind, texts, cooldown, multiplier,
 * icon and tint, and may point to another ability that it replaces.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ShipAbilitiesData : Dictionary<string, ShipAbility> { }

    [CMSKey("shipbattle_ship_abilities")]
    public class ShipAbility : CMSDataGroup
    {
        public enum AbilityType
        {
            Boost,
            ClearanceField,
            CloakingDevice,
            DamageAccelerator,
            ExtraFirepower,
            FreezeRay,
            LaserChain,
            Overload,
            ReverseFire,
            RingOfFire,
            SelfDestruct,
            Shields,
            SuperCharge,
            Turn180,

            /// <summary>
            /// Count follows the last real type, so its value equals the number of ability types
            /// (14) as long as new types are added above it.
            /// </summary>
            Count
        }

        [CMSField("name")]
        public string Name { get; private set; }

        [CMSField("type")]
        public AbilityType Type { get; private set; }

        [CMSField("description")]
        public string Description { get; private set; }

        [CMSField("tooltip")]
        public string Tooltip { get; private set; }

        [CMSReference(false), CMSField("replaces_ability")]
        public ShipAbility ReplacesAbility { get; private set; }

        [CMSField("cooldown")]
        public int Cooldown { get; private set; }

        [CMSField("multiplier")]
        public float Multiplier { get; private set; }

        [CMSField("icon")]
        public ObsatiaAssetDefinition Icon { get; private set; }

        [CMSField("tint_color")]
        public string TintColor { get; private set; }

        [CMSField("enemy_warning")]
        public bool EnemyWarning { get; private set; }
    }
}
