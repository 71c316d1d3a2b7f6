/*
 * Shows end-of-battle rewards. The Set methods store the targets, and StartProcedure shows Intel
 * at once, then counts the two credit labels up from zero in turn with ticking sounds. It then
 * shows the tap prompt and invokes the stored callback on a touch or mouse press. The setters need
 * to be called before StartProcedure, since the targets are read as the procedure runs.
 */
using CMS;
using Rennelor;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace SpaceBattle
{
    public class RewardPanel : MonoBehaviour
    {
        public TextMeshPro SalvagedCredits;
        public TextMeshPro NewCredits;
        public TextMeshPro Intel;
        public TapToSelectAShip TapText;
        public AudioClip VictoryClip;
        public AudioClip CurrencyGainClip;

        private Action _callback;

        private int _targetSalvagedCredits;
        private int _targetNewCredits;
        private int _targetIntel;

        private void Awake()
        {
            MonoBehaviourSingleton<AudioLib>.Instance.PlayOneShotSFX(VictoryClip, 1f, 0.8f);
            SalvagedCredits.text = 0.ToString();
            NewCredits.text = 0.ToString();
            Intel.text = string.Format(LocalisedStringsUtils.FindStringForKey("battle_reward_intel"), 0);
            TapText.gameObject.SetActive(false);
        }

        public void StartProcedure(Action callback)
        {
            _callback = callback;
            // Intel is written straight at its target, without counting up.
            Intel.text = string.Format(LocalisedStringsUtils.FindStringForKey("battle_reward_intel"), _targetIntel);
            StartCoroutine(Procedure_Coroutine());
        }

        private IEnumerator Procedure_Coroutine()
        {
            yield return new WaitForSeconds(0.5f);

            yield return StartCoroutine(Ratchet_Coroutine(SalvagedCredits, 0, _targetSalvagedCredits));
            yield return StartCoroutine(Ratchet_Coroutine(NewCredits, 0, _targetNewCredits));

            yield return new WaitForSeconds(0.5f);

            TapText.gameObject.SetActive(true);
            // Input handlers are added only after counting, so taps during it do nothing. Until
            // OnDestroy runs, every touch or press invokes the callback.
            IT_Gesture.onTouchDownPosE += HandleOnTouchPosHandler;
            IT_Gesture.onMouse1DownE += HandleOnTouchPosHandler;
        }

        private void OnDestroy()
        {
            IT_Gesture.onTouchDownPosE -= HandleOnTouchPosHandler;
            IT_Gesture.onMouse1DownE -= HandleOnTouchPosHandler;
        }

        private IEnumerator Ratchet_Coroutine(TextMeshPro text, int start, int target, bool intel = false)
        {
            var current = start;
            float t = 0;

            var maxSoundDelay = 0.15f;
            var soundDelayCount = maxSoundDelay;

            // t grows with unscaled time, so each count takes about one second even if time is
            // paused. The int cast truncates: with target 250 and t at 0.5 the label shows 125.
            // Lerp clamps t, so the last frame shows the target exactly.
            while (t < 1)
            {
                t += Time.unscaledDeltaTime;
                soundDelayCount += Time.unscaledDeltaTime;
                current = (int)Mathf.Lerp(start, target, t);

                text.text = intel ? string.Format(LocalisedStringsUtils.FindStringForKey("battle_reward_intel"), current) : current.ToString();

                // The counter starts full, so the first frame ticks. After that it ticks at most
                // once per 0.15 s, about seven times per count.
                if (soundDelayCount >= maxSoundDelay)
                {
                    MonoBehaviourSingleton<AudioLib>.Instance.PlayOneShotSFX(CurrencyGainClip, 1f, 0);
                    soundDelayCount = 0;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        private void HandleOnTouchPosHandler(Vector2 pos)
        {
            _callback.Invoke();
        }

        public void SetSalvagedCredits(int credits)
        {
            _targetSalvagedCredits = credits;
        }

        public void SetNewCredits(int credits)
        {
            _targetNewCredits = credits;
        }

        public void SetIntel(int newIntel)
        {
            _targetIntel = newIntel;
        }
    }
}
