namespace SpaceBattle
{
    /// <summary>
    /// An enemy generated for the battle, which waves draw from when they bring ships in.
    /// </summary>
    public class EnemyShip
    {
        /// <summary>
        /// Waves with targets spawn these in their target slots; the others fill the rest.
        /// </summary>
        public bool IsTarget;
    }
}
