using System.Collections.Generic;
using System.Linq;
using BountyStars.Api.State.Messages.Responses;

namespace BountyStars.UserModel
{
    /// <summary>
    /// A message waiting for the user, from the server's MessageResponse: a text key with its
    /// parameters and the currencies and content it gives when claimed.
    /// </summary>
    public class Message
    {
        private const string DailyStampNotificationText = "daily_stamp_notification";
        private const string NotificationSuffix = "_notification";

        public string Id { get; private set; }
        public string MessageText { get; private set; }
        public Dictionary<string, string> MessageTextParameters { get; private set; }
        public int SoftCurrency { get; private set; }
        public int HardCurrency { get; private set; }
        public int LootSaveCurrency { get; private set; }

        /// <summary>
        /// Content ids of the rewards, one list per kind; empty when the server sent none.
        /// </summary>
        public List<string> Crew { get; private set; }
        public List<string> Ships { get; private set; }
        public List<string> EvolutionItems { get; private set; }
        public List<string> XpItems { get; private set; }
        public List<string> Schematics { get; private set; }
        public List<string> SchematicsGolden { get; private set; }

        public Message(MessageResponse response)
        {
            Id = response.Id;
            MessageText = response.MessageText;
            MessageTextParameters = response.MessageTextParameters ?? new Dictionary<string, string>();
            SoftCurrency = response.SoftCurrency;
            HardCurrency = response.HardCurrency;
            LootSaveCurrency = response.LootSaveCurrency;
            Crew = ToList(response.Crew);
            Ships = ToList(response.Ships);
            EvolutionItems = ToList(response.EvolutionItems);
            XpItems = ToList(response.XpItems);
            Schematics = ToList(response.Schematics);
            SchematicsGolden = ToList(response.SchematicsGolden);
        }

        /// <summary>
        /// The message that a daily stamp is waiting in the book named by its stampBookId
        /// parameter.
        /// </summary>
        public bool IsDailyStampNotification
        {
            get { return MessageText == DailyStampNotificationText; }
        }

        public bool HasRewards
        {
            get
            {
                return SoftCurrency > 0 || HardCurrency > 0 || LootSaveCurrency > 0 || Crew.Count > 0 || Ships.Count > 0
                    || EvolutionItems.Count > 0 || XpItems.Count > 0 || Schematics.Count > 0 || SchematicsGolden.Count > 0;
            }
        }

        /// <summary>
        /// Notifications (texts ending "_notification", such as a league promotion or a season's
        /// end) are announced by a prompt; other messages wait in the gift box.
        /// </summary>
        public bool RequiresPrompt
        {
            get { return MessageText != null && MessageText.EndsWith(NotificationSuffix); }
        }

        private static List<string> ToList(IEnumerable<string> ids)
        {
            return ids == null ? new List<string>() : ids.ToList();
        }
    }
}
