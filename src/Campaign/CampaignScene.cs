using System;
using UnityEngine;

namespace Campaign
{
    /// <summary>
    /// The campaign scene: the player begins the hunt from here.
    /// </summary>
    public class CampaignScene : MonoBehaviour
    {
        /// <summary>
        /// Raised each time the player clicks to begin the hunt.
        /// </summary>
        public event Action OnStart;

        public void OnBeginHuntClicked()
        {
            if (OnStart != null)
            {
                OnStart();
            }
        }
    }
}
