namespace Popups
{
    /// <summary>
    /// A prompt about the leaderboards opening at the minimum bounty rank: why they are locked,
    /// or that they have just unlocked, as the prefab's text key says.
    /// </summary>
    public class PromptLeaderboardsLocked : Prompt
    {
        public string TextKey;

        /// <summary>
        /// [rank] in the text is the minimum bounty rank.
        /// </summary>
        public void Init()
        {
            string text = LocalisedStrings.FindStringForKey(TextKey)
                .Replace("[rank]", MainController.Instance.CMSData.LeaderboardsSettings.MinimumBountyRank.ToString());
            Init(text, string.Empty, null, string.Empty, null, null, null);
        }
    }
}
