using System;

namespace Popups
{
    /// <summary>
    /// A prompt that asks to pay: a title and a price beside the message.
    /// </summary>
    public class PromptPayment : Prompt
    {
        public TMPro.TextMeshPro TitleText;
        public TMPro.TextMeshPro PriceText;

        public void Init(string title, string bodyText, string price, string confirmLabel, Action onConfirm, string cancelLabel, Action onCancel, CMS.ObsatiaAssetDefinition iconData, string spriteName)
        {
            TitleText.text = title;
            PriceText.text = price;
            Init(bodyText, confirmLabel, onConfirm, cancelLabel, onCancel, iconData, spriteName);
        }
    }
}
