/*
 * Relays Go button clicks as OnTurnTaken. The handler is added in Start and removed in OnDestroy,
 * and the null check skips a button already destroyed.
 */
using System;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// The battle's controls: the Go button ends the player's turn.
    /// </summary>
    public class SpaceBattleUI : MonoBehaviour
    {
        public tk2dUIItem GoButton;

        public event Action OnTurnTaken;

        private void Start()
        {
            GoButton.OnClick += TakeTurn;
        }

        private void OnDestroy()
        {
            if (GoButton != null)
            {
                GoButton.OnClick -= TakeTurn;
            }
        }

        private void TakeTurn()
        {
            // With no subscribers a click does nothing.
            if (OnTurnTaken != null)
            {
                OnTurnTaken();
            }
        }
    }
}
