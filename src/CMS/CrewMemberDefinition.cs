using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewMemberDefinitionData : Dictionary<string, CrewMemberDefinition> { }

    [CMSKey("crew")]
    public class CrewMemberDefinition : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }

        [CMSField("icon")]
        public ObsatiaAssetDefinition Icon { get; private set; }

        [CMSField("rarity")]
        [CMSReference]
        public Rarity Rarity { get; private set; }

        [CMSField("class")]
        [CMSReference]
        public CrewClass Class { get; private set; }

        /// <summary>
        /// Base health and attack, before the rarity's multipliers.
        /// </summary>
        [CMSField("health")]
        public float Health { get; private set; }

        [CMSField("attack")]
        public float Attack { get; private set; }

        [CMSField("skills")]
        public CrewSkillDefinition[] Skills { get; private set; }

        /// <summary>
        /// The bundle that holds the crew member's model.
        /// </summary>
        [CMSField("asset_bundle")]
        public AssetBundleDefinition ObsatiaAsset { get; private set; }

        /// <summary>
        /// How the model in ObsatiaAsset is put together for a portrait.
        /// </summary>
        [CMSField("character_portrait")]
        [CMSReference]
        public Character CharacterPortrait { get; private set; }
    }
}
