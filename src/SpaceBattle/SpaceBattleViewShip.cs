using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// A ship as it stands in the battle, on either side.
    /// </summary>
    public class SpaceBattleViewShip : MonoBehaviour
    {
        /// <summary>
        /// One of the ships the battle's victory condition asks the player to destroy.
        /// </summary>
        public bool IsTarget;

        /// <summary>
        /// What a hit on the ship was made with.
        /// </summary>
        public enum DamageImpactType
        {
            Lasers,
            FreezeRay
        }
    }
}
