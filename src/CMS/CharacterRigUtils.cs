using UnityEngine;

namespace CMS
{
    /// <summary>
    /// What the engine holds for a rig: its model prefab at CharacterRigs/[rig id] and an animation
    /// controller per weapon type beneath it.
    /// </summary>
    public static class CharacterRigUtils
    {
        /// <summary>
        /// A new model of the rig, in the scene at the origin, with no parent.
        /// </summary>
        public static GameObject GenerateCharacterModelFromRig(CharacterRig rig)
        {
            return Object.Instantiate(Resources.Load("CharacterRigs/" + rig.Id) as GameObject);
        }

        /// <summary>
        /// The Resources path of the rig's controller for the weapon type, for example
        /// "CharacterRigs/humanoid/TwoHanded".
        /// </summary>
        public static string GetAnimationcontrollerFromCharacterRig(CharacterRig rig, WeaponType weaponType)
        {
            return "CharacterRigs/" + rig.Id + "/" + weaponType;
        }
    }
}
