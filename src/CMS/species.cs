/*
 * Defines a species record, a CMSDataGroup whose properties carry CMSField keys, and a
 * string-keyed dictionary of such records. Most properties are marked as CMS references and typed
 * as other record classes, some of them arrays. Name, Description and Gender are the exceptions.
 */
using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class SpeciesData : Dictionary<string, Species> { }

    [CMSKey("species", false)]
    public class Species : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }
        [CMSField("description")]
        public string Description { get; private set; }
        [CMSField("rig")]
        [CMSReference(false)]
        public CharacterRig Rig { get; private set; }
        [CMSField("character_parts_groups")]
        [CMSReference(false)]
        public CharacterPartsGroups[] CharacterPartsGroups { get; private set; }
        [CMSField("bodies")]
        [CMSReference(false)]
        public CharacterBodies[] CharacterBodies { get; private set; }
        /// <summary>
        /// Eyes reuse the CharacterPartsGroups type, the same type as the general parts groups
        /// above.
        /// </summary>
        [CMSField("eyes")]
        [CMSReference(false)]
        public CharacterPartsGroups[] EyeGroups { get; private set; }
        /// <summary>
        /// One-handed and two-handed hands are each a single group, not an array like the groups
        /// above.
        /// </summary>
        [CMSField("one_handed_hands")]
        [CMSReference(false)]
        public CharacterPartsGroups OneHandedHands { get; private set; }
        [CMSField("two_handed_hands")]
        [CMSReference(false)]
        public CharacterPartsGroups TwoHandedHands { get; private set; }
        [CMSField("gender")]
        public Location.PortraitInfo.Gender Gender { get; private set; }
        [CMSField("race")]
        [CMSReference(false)]
        public Race Race { get; private set; }
        [CMSField("proc_gen_asset_bundles")]
        [CMSReference(false)]
        public ProcGenAssetBundle[] AssetBundles { get; private set; }
    }
}
