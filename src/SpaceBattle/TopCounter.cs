using CMS;
using TMPro;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// The counter at the top of the battle screen.
    /// </summary>
    public class TopCounter : MonoBehaviour
    {
        public TextMeshPro Text;

        public void ShowCurrentWave(int wave, int totalWaves)
        {
            Text.text = string.Format(LocalisedStringsUtils.FindStringForKey("battle_wave_counter"), wave, totalWaves);
        }
    }
}
