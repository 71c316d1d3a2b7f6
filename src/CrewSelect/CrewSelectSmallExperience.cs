using UnityEngine;

namespace CrewSelect
{
    /// <summary>
    /// A crew card's experience bar: its fill is scaled along x by the share of the experience to
    /// the next level that the crew member has (full when no more is needed).
    /// </summary>
    public class CrewSelectSmallExperience : MonoBehaviour
    {
        public Transform Fill;

        public void Init(CrewMember crewMember)
        {
            float share = crewMember.XpToNextLevel > 0 ? Mathf.Clamp01((float)crewMember.Xp / crewMember.XpToNextLevel) : 1f;
            Fill.localScale = new Vector3(share, 1f, 1f);
        }
    }
}
