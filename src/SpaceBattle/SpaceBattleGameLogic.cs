namespace SpaceBattle
{
    /// <summary>
    /// The battle's rules side: the world it plays in, the director framing it, and the turns
    /// the player has taken.
    /// </summary>
    public class SpaceBattleGameLogic
    {
        private int _turnCount;

        public GameWorld World { get; private set; }
        public GameDirector GameDirector { get; private set; }

        /// <summary>
        /// A turn is counted each time the player ends one from the battle's UI.
        /// </summary>
        public SpaceBattleGameLogic(GameWorld world, GameDirector gameDirector, SpaceBattleUI ui)
        {
            World = world;
            GameDirector = gameDirector;
            ui.OnTurnTaken += OnTurnTaken;
        }

        private void OnTurnTaken()
        {
            _turnCount++;
        }

        public int GetTurnCount()
        {
            return _turnCount;
        }
    }
}
