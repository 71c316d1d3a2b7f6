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
        /// The bundle that holds the crew member's model.
        /// </summary>
        [CMSField("asset_bundle")]
        public AssetBundleDefinition ObsaTiaAsset { get; private set; }
    }
}
