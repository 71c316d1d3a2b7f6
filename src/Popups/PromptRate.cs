using System;
using UnityEngine;

namespace Popups
{
    /// <summary>
    /// The rate-this-app prompt; PopupController shows and hides it. Each button runs its
    /// callback, records the player's answer and closes the prompt: rating also opens the store
    /// page, and closing records no answer. Its parts are the prefab's.
    /// </summary>
    public class PromptRate : MonoBehaviour
    {
        public TMPro.TextMeshPro ReasonText;
        public tk2dUIItem ConfirmButton;
        public tk2dUIItem CancelButton;
        public tk2dUIItem NeverButton;
        public tk2dUIItem CloseButton;

        public void Init(string reason, string confirmLabel, Action onConfirm, string cancelLabel, Action onCancel, string neverLabel, Action onNever, string closeLabel, Action onClose)
        {
            ReasonText.text = reason;
            SetUp(ConfirmButton, confirmLabel, delegate
            {
                onConfirm();
                Answer(PopupController.RateState.RATED);
                Application.OpenURL(MainController.Instance.CMSData.RateMyAppSettings.AndroidUrl);
            });
            SetUp(CancelButton, cancelLabel, delegate
            {
                onCancel();
                Answer(PopupController.RateState.LATER);
            });
            SetUp(NeverButton, neverLabel, delegate
            {
                onNever();
                Answer(PopupController.RateState.NEVER_RATE);
            });
            SetUp(CloseButton, closeLabel, delegate
            {
                onClose();
                MainController.Instance.PopupController.HidePromptRate();
            });
        }

        private void SetUp(tk2dUIItem button, string label, Action onClick)
        {
            button.GetComponentInChildren<TMPro.TextMeshPro>().text = label;
            button.OnClick += onClick;
        }

        private void Answer(PopupController.RateState state)
        {
            MainController.Instance.PopupController.OnUserRate(state);
            MainController.Instance.PopupController.HidePromptRate();
        }
    }
}
