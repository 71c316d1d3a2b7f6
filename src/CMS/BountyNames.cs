using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// The names a bounty is drawn from: one forename, nickname and surname each.
    /// </summary>
    [CMSKey("bounty_names")]
    public class BountyNames : CMSDataGroup
    {
        [CMSField("forenames")]
        public string[] Forenames { get; private set; }

        [CMSField("nicknames")]
        public string[] Nicknames { get; private set; }

        [CMSField("surnames")]
        public string[] Surnames { get; private set; }
    }
}
