using System.Collections.Generic;

namespace SpaceBattle
{
    /// <summary>
    /// The ships of one side of the battle, in the order they joined it; on the player's side the
    /// mothership comes first. Destroyed ships stay in the list and read as null.
    /// </summary>
    public class SpaceBattleShipList
    {
        public List<SpaceBattleViewShip> Ships = new List<SpaceBattleViewShip>();

        /// <summary>
        /// Ships still in the battle: not destroyed and not switched off.
        /// </summary>
        public int CalcActiveCount()
        {
            int count = 0;
            foreach (SpaceBattleViewShip ship in Ships)
            {
                if (ship != null && ship.gameObject.activeInHierarchy)
                {
                    count++;
                }
            }
            return count;
        }

        public SpaceBattleViewShip GetMothership()
        {
            return Ships.Count > 0 ? Ships[0] : null;
        }
    }
}
