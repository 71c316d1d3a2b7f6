/*
 * Shows a popup message whose buttons each run a stored callback and then ask PopupController to
 * hide the prompt. Init must run before any click, since it fills the texts, stores the callbacks
 * and subscribes the click handlers. SetEnabled can later block input without touching those
 * handlers. Subclasses fill their own parts and then call Init with their message text.
 */
using System;
using UnityEngine;

namespace Popups
{
    /// <summary>
    /// A message with a confirm button and, on the two-button prefab, a cancel button. A button
    /// runs its callback and then closes the prompt. Its parts are the prefab's.
    /// </summary>
    public class Prompt : MonoBehaviour
    {
        public TMPro.TextMeshPro MessageText;
        public tk2dUIItem ConfirmButton;
        public TMPro.TextMeshPro ConfirmLabel;
        public tk2dUIItem CancelButton;
        public TMPro.TextMeshPro CancelLabel;
        public tk2dSprite Icon;

        private Action _onConfirm;
        private Action _onCancel;

        public void Init(string message, string confirmLabel, Action onConfirm, string cancelLabel, Action onCancel, CMS.ObsatiaAssetDefinition iconData, string spriteName)
        {
            MessageText.text = message;
            // A null or empty label falls back to the localised label_ok text, so callers can pass
            // string.Empty.
            ConfirmLabel.text = string.IsNullOrEmpty(confirmLabel) ? LocalisedStrings.FindStringForKey("label_ok") : confirmLabel;
            _onConfirm = onConfirm;
            ConfirmButton.OnClick += OnConfirmClicked;

            // Only the two-button prefab has cancel parts; with the one-button prefab, cancelLabel
            // and onCancel are ignored.
            if (CancelButton != null)
            {
                CancelLabel.text = cancelLabel;
                _onCancel = onCancel;
                CancelButton.OnClick += OnCancelClicked;
            }

            if (Icon != null)
            {
                // A null spriteName hides the icon instead of leaving the prefab's sprite showing.
                Icon.gameObject.SetActive(spriteName != null);
                if (spriteName != null)
                    Icon.SetSprite(spriteName);
            }
        }

        /// <summary>
        /// Whether the buttons take input.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            ConfirmButton.enabled = isEnabled;
            if (CancelButton != null)
                CancelButton.enabled = isEnabled;
        }

        private void OnConfirmClicked()
        {
            Close(_onConfirm);
        }

        private void OnCancelClicked()
        {
            Close(_onCancel);
        }

        private void Close(Action action)
        {
            // The callback runs before HidePrompt, so it acts while the prompt is still open; a
            // null callback just closes it.
            if (action != null)
                action();
            MainController.Instance.PopupController.HidePrompt();
        }
    }
}
