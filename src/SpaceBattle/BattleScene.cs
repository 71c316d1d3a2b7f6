using System;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// The space battle scene's controller: the battle starts once everything in the scene has
    /// woken, so listeners that subscribe in Awake hear the start.
    /// </summary>
    public class BattleScene : MonoBehaviour
    {
        public event Action OnBattleStart;

        private void Start()
        {
            if (OnBattleStart != null)
            {
                OnBattleStart();
            }
        }
    }
}
