namespace SpaceBattle
{
    /// <summary>
    /// The ships' abilities.
    /// </summary>
    public class AbilitySystem
    {
        /// <summary>
        /// A laser chain starts at its origin shot; every bounce after it is a link.
        /// </summary>
        public enum LaserChainState
        {
            Origin,
            Link
        }
    }
}
