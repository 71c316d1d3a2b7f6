using System;
using UnityEngine;

namespace CrewBattle
{
    /// <summary>
    /// The crew battle scene's controller: tells listeners when the battle starts and when it is
    /// over.
    /// </summary>
    public class CrewBattleScene : MonoBehaviour
    {
        public event Action OnBattleStart;
        public event Action OnBattleEnd;

        /// <summary>
        /// The battle starts once the scene's objects are awake, so listeners that subscribe on
        /// Awake hear it.
        /// </summary>
        private void Start()
        {
            if (OnBattleStart != null)
            {
                OnBattleStart();
            }
        }

        /// <summary>
        /// Called when the player dismisses the battle's result; the battle is over then.
        /// </summary>
        public void EndBattle()
        {
            if (OnBattleEnd != null)
            {
                OnBattleEnd();
            }
        }
    }
}
