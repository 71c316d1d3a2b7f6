using UnityEngine;

namespace CrewSelect
{
    /// <summary>
    /// The crew select screen's stats panel and its skills button.
    /// </summary>
    public class CrewStats : MonoBehaviour
    {
        public GameObject StatsHolder;
        public tk2dUIItem SkillsButton;
    }
}
