using System;
using System.Collections.Generic;
using BountyStars.UserModel;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the stamp books whose daily stamp is waiting: each book's title and the day reached.
/// The stamp messages it shows are claimed as it opens, so they are not shown again.
/// </summary>
public class DailyRewardsPopup : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro _text;

    [SerializeField]
    private tk2dUIItem _closeButton;

    private Action _onClose;

    /// <summary>
    /// Each message names its book in its stampBookId parameter; onClose runs when the popup
    /// closes.
    /// </summary>
    public void Init(List<UserStampBook> stampBooks, List<Message> messages, Action onClose)
    {
        _onClose = onClose;

        var lines = new List<string>();
        foreach (Message message in messages)
        {
            UserStampBook stampBook = stampBooks.Find(book => book.StampBookId == message.MessageTextParameters["stampBookId"]);
            lines.Add(LocalisedStrings.FindStringForKey("daily_rewards_stamp")
                .Replace("[book_title]", stampBook.CMSDef.Title)
                .Replace("[day]", stampBook.DateReached.ToString()));

            MainController.Instance.GameAPI.ClaimMessage(message.Id);
            User.Instance.RemoveMessage(message);
        }
        _text.text = string.Join("\n", lines.ToArray());

        _closeButton.OnClick += Close;
    }

    private void Close()
    {
        Destroy(gameObject);
        _onClose();
    }
}
