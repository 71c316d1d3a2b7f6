using UnityEngine;

namespace UI
{
    /// <summary>
    /// A bounty's face: the scene's portrait generator renders the bounty's looks into the
    /// portrait's renderer, which stays hidden until the portrait is ready.
    /// </summary>
    public class BountyPortrait : MonoBehaviour
    {
        [SerializeField]
        private MeshRenderer _portrait;

        public void SetBounty(BountyVisuals bountyVisuals)
        {
            FindObjectOfType<PortraitGenerator>().SetPortraitTextureAsync(bountyVisuals, _portrait);
        }
    }
}
