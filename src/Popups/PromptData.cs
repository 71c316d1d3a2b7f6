using System;

namespace Popups
{
	/// <summary>
	/// Data structure used for showing a prompt.
	/// </summary>
	public class PromptData
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PromptData( string text, string confirmLabel, string cancelLabel, Action onConfirm, Action onCancel, bool modal )
		{
			// This form leaves Title, Price and IconData null.
			Text = text;
			ConfirmLabel = confirmLabel;
			CancelLabel = cancelLabel;
			OnConfirm = onConfirm;
			OnCancel = onCancel;
			Modal = modal;
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="bodyText">Body text.</param>
		/// <param name="price">Price.</param>
		/// <param name="iconData">Icon data.</param>
		/// <param name="confirmLabel">Confirm label.</param>
		/// <param name="onConfirm">On confirm.</param>
		/// <param name="cancelLabel">Cancel label.</param>
		/// <param name="onCancel">On cancel.</param>
		public PromptData(string title, string bodyText, string price, CMS.ObsatiaAssetDefinition iconData, string confirmLabel, System.Action onConfirm, string cancelLabel, System.Action onCancel, bool modal = true)
		{
			Title = title;
			Text = bodyText;
			Price = price;
			IconData = iconData;
			ConfirmLabel = confirmLabel;
			CancelLabel = cancelLabel;
			OnConfirm = onConfirm;
			OnCancel = onCancel;
			Modal = modal;
		}

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title { get; private set; }

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text { get; private set; }

		/// <summary>
		/// Gets the price.
		/// </summary>
		/// <value>The price.</value>
		public string Price { get; private set; }

		/// <summary>
		/// Data found in the CMS that is used for the icon
		/// </summary>
		/// <value>The icon data.</value>
		public CMS.ObsatiaAssetDefinition IconData { get; private set; }

		/// <summary>
		/// Gets the confirm label.
		/// </summary>
		/// <value>The confirm label.</value>
		public string ConfirmLabel { get; private set; }

		/// <summary>
		/// Gets the cancel label.
		/// </summary>
		/// <value>The cancel label.</value>
		public string CancelLabel { get; private set; }

		/// <summary>
		/// Gets the on confirm.
		/// </summary>
		/// <value>The on confirm.</value>
		public Action OnConfirm { get; private set; }

		/// <summary>
		/// Gets the on cancel.
		/// </summary>
		/// <value>The on cancel.</value>
		public Action OnCancel { get; private set; }

		/// <summary>
		/// Gets whether the prompt is modal.
		/// </summary>
		/// <value>True if the prompt is modal.</value>
		public Boolean Modal { get; private set; }
	}   
}
