using System.Collections.Generic;
using CMS;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// The battlefield: both sides' ships, the blueprint the battle was set up from and the
    /// battle's settings. New enemy ships become children of the world.
    /// </summary>
    public class GameWorld : MonoBehaviour
    {
        /// <summary>
        /// Ships spawned closer than this (world units) are pushed apart.
        /// </summary>
        private const float MinShipSpacing = 1f;
        private const int MaxPushPasses = 50;

        [SerializeField] private BattleSettings _settings = new BattleSettings();

        private ShipBattleBlueprint _blueprint;

        public SpaceBattleShipList PlayerShips { get; private set; }
        public SpaceBattleShipList EnemyShips { get; private set; }

        private void Awake()
        {
            PlayerShips = new SpaceBattleShipList();
            EnemyShips = new SpaceBattleShipList();
        }

        public void Init(ShipBattleBlueprint blueprint)
        {
            _blueprint = blueprint;
        }

        public ShipBattleBlueprint GetBlueprint()
        {
            return _blueprint;
        }

        public BattleSettings GetShipBattleSettings()
        {
            return _settings;
        }

        /// <summary>
        /// Returns the positions moved apart until no two are closer than MinShipSpacing (or the
        /// passes run out); each pair too close moves apart equally along the line between them,
        /// and a pair at the same point along x.
        /// </summary>
        public List<Vector3> PushPositionsAwayFromEachOther(List<Vector3> positions)
        {
            List<Vector3> pushed = new List<Vector3>(positions);
            for (int pass = 0; pass < MaxPushPasses; pass++)
            {
                bool moved = false;
                for (int a = 0; a < pushed.Count; a++)
                {
                    for (int b = a + 1; b < pushed.Count; b++)
                    {
                        Vector3 apart = pushed[b] - pushed[a];
                        float distance = apart.magnitude;
                        if (distance >= MinShipSpacing)
                        {
                            continue;
                        }
                        Vector3 direction = distance > 0f ? apart * (1f / distance) : Vector3.right;
                        Vector3 push = direction * ((MinShipSpacing - distance) * 0.5f);
                        pushed[a] -= push;
                        pushed[b] += push;
                        moved = true;
                    }
                }
                if (!moved)
                {
                    break;
                }
            }
            return pushed;
        }

        /// <summary>
        /// Brings a generated enemy into the battle at position, turned to rotation.
        /// </summary>
        public SpaceBattleViewShip SpawnNewEnemyShip(EnemyShip ship, Vector3 position, Quaternion rotation)
        {
            GameObject go = new GameObject(ship.IsTarget ? "EnemyTarget" : "EnemyShip");
            go.transform.SetParent(transform);
            go.transform.position = position;
            go.transform.rotation = rotation;

            SpaceBattleViewShip view = go.AddComponent<SpaceBattleViewShip>();
            view.IsTarget = ship.IsTarget;
            EnemyShips.Ships.Add(view);
            return view;
        }
    }
}
