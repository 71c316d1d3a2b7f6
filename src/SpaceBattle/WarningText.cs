using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// The incoming-wave warning: it blinks a few times, then calls back. Once hidden for good it
    /// stays off, but flashes still call back.
    /// </summary>
    public class WarningText : MonoBehaviour
    {
        public TextMeshPro Text;
        public int Blinks = 3;
        public float BlinkTime = 0.5f;

        private bool _hiddenForGood;

        public void FlashText(Action onFlashed)
        {
            StartCoroutine(Flash_Coroutine(onFlashed));
        }

        private IEnumerator Flash_Coroutine(Action onFlashed)
        {
            for (int i = 0; i < Blinks && !_hiddenForGood; i++)
            {
                Text.gameObject.SetActive(true);
                yield return new WaitForSeconds(BlinkTime / 2f);
                Text.gameObject.SetActive(false);
                yield return new WaitForSeconds(BlinkTime / 2f);
            }
            if (onFlashed != null)
            {
                onFlashed();
            }
        }

        public void Hide(bool forGood)
        {
            Text.gameObject.SetActive(false);
            _hiddenForGood = _hiddenForGood || forGood;
        }
    }
}
