using System;
using UnityEngine;

namespace CaptainSelect
{
    /// <summary>
    /// The captain select screen, where the player confirms the captain's name and avatar. Each
    /// click on the confirm button raises OnConfirm; the scene's onboarding analytics listen to it.
    /// </summary>
    public class CaptainSelectScene : MonoBehaviour
    {
        public event Action OnConfirm;

        [SerializeField]
        private tk2dUIItem _confirmButton;

        private void Awake()
        {
            gameObject.AddComponent<CaptainSelectSceneAnalyicsComponent>();
        }

        private void OnEnable()
        {
            _confirmButton.OnClick += OnConfirmClicked;
        }

        private void OnDisable()
        {
            _confirmButton.OnClick -= OnConfirmClicked;
        }

        private void OnConfirmClicked()
        {
            if (OnConfirm != null)
            {
                OnConfirm();
            }
        }
    }
}
