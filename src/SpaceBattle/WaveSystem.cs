/*
 * Runs enemy reinforcement waves in a ship battle. Init wraps the configured waves into a queue.
 * TrySpawnWaves is polled to test wave conditions, and when one is met SpawnWave opens portals
 * near the player's mothership instead of placing ships at once. Each TrySpawnShipsFromPortals
 * call counts the portals down and turns every due portal into an enemy ship; while portals are
 * pending, TrySpawnWaves releases only turn-timed waves. Queue entries that share a WaveId spawn
 * together and count as one wave.
 */
using System.Collections.Generic;
using CMS;
using UnityEngine;

namespace SpaceBattle
{  
  public class WaveSystem
  {
    /// <summary>
    /// Set to 0 and to the wave size by each SpawnWave; TrySpawnWaves reads them for the ship-count
    /// and percentage conditions unless explicit counts are passed in.
    /// </summary>
    public int DestroyedEnemyShipsInCurrentWave { get; set; }
    public int TotalEnemiesInCurrentWave { get; set; }
    /// <summary>
    /// Computed once in Init from all configured waves; nothing here recomputes it as waves are
    /// spawned.
    /// </summary>
    public int TotalTargetsInFutureWaves { get; set; }
    public int WaveIndex { get; private set; }
    public int TotalWaves { get; private set; }

    private SpaceBattleGameLogic _logic;
    private GameWorld _world;

    private WarningText _warning;
    private TopCounter _counter;
    private List<ShipBattleWave> _waves;
    private List<EnemyShip> _generatedShips;

    private List<Portal> _portals = new List<Portal>();

    public void Init(SpaceBattleGameLogic logic, CMS.Wave[] waves, List<EnemyShip> generatedShips,  WarningText warning, TopCounter counter)
    {
      _logic = logic;
      _world = _logic.World;
      // A private copy, so later changes to the caller's list do not change which ships can be
      // spawned.
      _generatedShips = new List<EnemyShip>(generatedShips);
      _warning = warning;
      _counter = counter;

      _waves = new List<ShipBattleWave>();
      
      for (int w = 0; w < waves.Length; ++w)
      {
        _waves.Add(new ShipBattleWave(waves[w]));
      }
      WaveIndex = 0;
      TotalWaves = CountTotalWaves();
      TotalTargetsInFutureWaves = FutureTargetsinWavesCount();
    }

    /// <summary>
    /// Counts distinct WaveId values, taking each entry's id from the first condition found in a
    /// fixed order; entries with no condition are not counted. For example, entries with ids 1, 1
    /// and 2 give 2 waves.
    /// </summary>
    private int CountTotalWaves()
    {
      HashSet<int> waveIds = new HashSet<int>();
      
      for (int i = 0; i < _waves.Count; i++)
      {
        if (_waves[i].GetDestroyAllShips() != null)
        {
          waveIds.Add(_waves[i].GetDestroyAllShips().WaveId);
        }
        else if(_waves[i].GetDestroyTheTargets() != null)
        {
          waveIds.Add(_waves[i].GetDestroyTheTargets().WaveId);
        }
        else if (_waves[i].GetDestroyPercentOfShips() != null)
        {
          waveIds.Add(_waves[i].GetDestroyPercentOfShips().WaveId);
        }
        else if (_waves[i].GetDestroyXNumberOfShips() != null)
        {
          waveIds.Add(_waves[i].GetDestroyXNumberOfShips().WaveId);
        }
        else if (_waves[i].GetSurviveXNumberOfTurns() != null)
        {
          waveIds.Add(_waves[i].GetSurviveXNumberOfTurns().WaveId);
        }
      }

      return waveIds.Count;
    }

    public bool TrySpawnWaves(bool isMultiple = false, int? destroyedEnemyShips = null, int? totalEnemyShips = null)
    {      
      // Explicit counts are used only when destroyedEnemyShips has a value, which is how the
      // recursive call below passes on the counts of the outer call. totalEnemies also keys on
      // destroyedEnemyShips.
      int? destroyedEnemies = destroyedEnemyShips.HasValue ? destroyedEnemyShips : DestroyedEnemyShipsInCurrentWave;
      int? totalEnemies = destroyedEnemyShips.HasValue ? totalEnemyShips : TotalEnemiesInCurrentWave;

      bool nothingLeftToSpawn = true;

      // conditions after certain amount of turns
      if (AreThereMoreWaves())
      {
        bool hasSpawned = false;

        // Iterates backwards because matching waves are removed inside the loop. Every turn-timed
        // wave in the queue is checked, not just the head, and each fires only when the turn count
        // equals TurnsToSurvive exactly.
        for (int i = _waves.Count - 1; i >= 0; --i)
        {
          var wave = _waves[i];

          var surviveXNumberOfTurns = wave.GetSurviveXNumberOfTurns();
          if (surviveXNumberOfTurns != null)
          {
            if (_logic.GetTurnCount() == surviveXNumberOfTurns.TurnsToSurvive)
            {
              SpawnWave(wave.SpawnEnemiesNum, surviveXNumberOfTurns.SpawnDistance,
                surviveXNumberOfTurns.SpawnDirection, isMultiple || hasSpawned,0);
              hasSpawned = true;

              _waves.Remove(wave);
              nothingLeftToSpawn = false;
            }
          }
        }
      }

      if (!isMultiple)
      {
        // While portals are pending, every other condition waits. Follow-up calls skip this check,
        // letting entries that share a WaveId spawn in one call.
        if (AreTherePortals())
        {
          return false;
        }
      }

      ShipBattleWave oneWave = null;
      if (AreThereMoreWaves())
      {
        // Only the head of the queue is tested, so later waves wait even if their own conditions
        // already hold.
        oneWave = _waves[0];

        if (oneWave.GetDestroyAllShips() != null)
        {
          if (_world.EnemyShips.CalcActiveCount() <= 0)
          {
            DestroyAllShips destroyAll = oneWave.GetDestroyAllShips();

            SpawnWave(oneWave.SpawnEnemiesNum, destroyAll.SpawnDistance, destroyAll.SpawnDirection, isMultiple,0);
            _waves.Remove(oneWave);
            nothingLeftToSpawn = false;
          }
        }
        else if (oneWave.GetDestroyTheTargets() != null)
        {
          bool allTargetsDestroyed = true;
          
          // Met when no ship in the world's enemy list is flagged IsTarget; null entries are
          // skipped.
          foreach (SpaceBattleViewShip ship in _world.EnemyShips.Ships)
          {
            if (ship == null) continue;
            if (ship.IsTarget)
            {
              allTargetsDestroyed = false;
              break;
            }
          }
                    
          if (allTargetsDestroyed)
          {
            DestroyTheTargets destroyTargets = oneWave.GetDestroyTheTargets();

            SpawnWave(oneWave.SpawnEnemiesNum, destroyTargets.SpawnDistance, destroyTargets.SpawnDirection, isMultiple, oneWave.SpawnTargetsNum);
            _waves.Remove(oneWave);
            nothingLeftToSpawn = false;
          }
        }  
        else if (oneWave.GetDestroyXNumberOfShips() != null)
        {
          if (destroyedEnemies != null && destroyedEnemies >=
              oneWave.GetDestroyXNumberOfShips().ShipsToDestroy)
          {
            DestroyXNumberOfShips destroyX = oneWave.GetDestroyXNumberOfShips();

            SpawnWave(oneWave.SpawnEnemiesNum, destroyX.SpawnDistance, destroyX.SpawnDirection, isMultiple, 0);
            _waves.Remove(oneWave);
            nothingLeftToSpawn = false;
          }
        }
        else if (oneWave.GetDestroyPercentOfShips() != null)
        {
          // Compares the destroyed ratio with Percent read as a percentage. For example, 3
          // destroyed of 4 gives 0.75, which meets a Percent of 50 (0.5) but not one of 80.
          float destroyedPercentage = (float)destroyedEnemies.Value / (float)totalEnemies.Value;

          if (destroyedPercentage >=
              oneWave.GetDestroyPercentOfShips().Percent / 100.0f)
          {
            DestroyPercentOfShips destroyPercent = oneWave.GetDestroyPercentOfShips();

            SpawnWave(oneWave.SpawnEnemiesNum, destroyPercent.SpawnDistance, destroyPercent.SpawnDirection, isMultiple, 0);
            _waves.Remove(oneWave);
            nothingLeftToSpawn = false;
          }
        }
      }

      // After a spawn, if the new head has the same WaveId as the head examined above, recurse as
      // a follow-up. That entry then spawns in this same call once its condition holds, using this
      // call's counts; the recursive result is ignored.
      if (!nothingLeftToSpawn && 
          AreThereMoreWaves() && 
          (oneWave != null && oneWave.GetWaveId() == _waves[0].GetWaveId()))
      {
        TrySpawnWaves(true, destroyedEnemies, totalEnemies);
      }

      // True is returned only when the queue is empty and nothing was spawned in this call; the
      // early return above gives false while portals are pending.
      if (AreThereMoreWaves())
      {
        nothingLeftToSpawn = false;
      }
      
      return nothingLeftToSpawn;
    }

    public void SpawnWave(int spawnEnemiesNum, SpawnDistance spawnDistance, SpawnDirection spawnDirection, bool isMultiple, int spawnTargetsNum = 0)
    {
      if (!isMultiple)
      {
        // The counter callback reads WaveIndex when the flash runs it, not its value here, and
        // shows it plus one against TotalWaves plus one.
        ++WaveIndex;
        _warning.FlashText(() =>
        {
          if (_world.GetBlueprint().VictoryCondition == VictoryConditions.Waves)
          {
            _counter.ShowCurrentWave(WaveIndex + 1, TotalWaves + 1);
          }
        });
      }

      SpaceBattleViewShip mothership = _world.PlayerShips.GetMothership();
      
      float distance = 0;
      var gridSize = 10f;
      if (spawnDistance == SpawnDistance.Random)
      {
        // Integer Random.Range excludes its maximum, so this yields 1 to 3, cast to SpawnDistance.
        // A value not matched below leaves distance 0, on the mothership.
        spawnDistance = (SpawnDistance)(Random.Range(1, 4));
      }
      // With a grid size of 10 the distances are about 3.33, 5 and 10 units.
      switch (spawnDistance)
      {
        case SpawnDistance.Short:
          distance = gridSize / 3;
          break;
        
        case SpawnDistance.Medium:
          distance = gridSize / 2;
          break;
        
        case SpawnDistance.Long:
          distance = gridSize / 1;
          break;
      }

      Vector3 spawnPos = Vector3.zero;
      if (spawnDirection == SpawnDirection.Random)
      {
        // Yields 1 to 4. Directions follow the mothership's own up and right axes; an unmatched
        // value leaves spawnPos at the world origin.
        spawnDirection = (SpawnDirection)(Random.Range(1, 5));
      }
      switch (spawnDirection)
      {
        case SpawnDirection.Behind:
          spawnPos = mothership.transform.position -  mothership.transform.up * distance;
          break;
        case SpawnDirection.Right:
          spawnPos = mothership.transform.position + mothership.transform.right * distance;
          break;
        case SpawnDirection.Left:
          spawnPos = mothership.transform.position - mothership.transform.right * distance;
          break;
        case SpawnDirection.Infront:
          spawnPos = mothership.transform.position + mothership.transform.up * distance;
          break;
      }

      List<Vector3> positions = new List<Vector3>();
      
      // Spawned ships are rotated so their up axis points from the spawn point toward the
      // mothership.
      Vector3 facingDirection = mothership.transform.position - spawnPos;

      DestroyedEnemyShipsInCurrentWave = 0;
      TotalEnemiesInCurrentWave = spawnEnemiesNum;
      
      int totalTargets = spawnTargetsNum;
      // One position per enemy plus one per target, each jittered by up to 0.1 in x and y before
      // the push-apart step spreads them.
      for (int po = 0; po < TotalEnemiesInCurrentWave + totalTargets; ++po)
      {
        positions.Add(spawnPos + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0));
      }
      
      // position them away from each other
      positions = _world.PushPositionsAwayFromEachOther(positions);

      // add the ships from the generated list
      List<EnemyShip> notTargetShips = new List<EnemyShip>();
      foreach (EnemyShip s in _generatedShips)
      {
        if (!s.IsTarget)
        {
          notTargetShips.Add(s);
        }
      }
      
      AudioLib.Instance.PlayOneShotSFX(SoundEffects.Instance.sounds.WarpIn.Clip);

      if (notTargetShips.Count > 0)
      {
        // Non-target ships fill the first positions and targets fill the last spawnTargetsNum.
        // Ships are drawn at random with repeats allowed, and if the generated list has no ship of
        // a kind, those positions get no portal.
        for (int po = 0; po < positions.Count - totalTargets; ++po)
        {
          SpawnNewPortal(notTargetShips[Random.Range(0, notTargetShips.Count)], positions[po],Quaternion.LookRotation(Vector3.forward, facingDirection));
        }
      }

      if (spawnTargetsNum > 0)
      {
        List<EnemyShip> targetShips = new List<EnemyShip>();
        foreach (EnemyShip s in _generatedShips)
        {
          if (s.IsTarget)
          {
            targetShips.Add(s);
          }
        }
        if (targetShips.Count > 0)
        {
          for (int po = positions.Count - totalTargets; po < positions.Count; ++po)
          {
            SpawnNewPortal(targetShips[Random.Range(0, targetShips.Count)], positions[po],Quaternion.LookRotation(Vector3.forward, facingDirection));
          }
        }
      }
    }

    /// <summary>
    /// Spawns the head wave at once without checking its condition, counts it as a new wave, and
    /// removes only that entry, so others sharing its WaveId stay queued.
    /// </summary>
    public void SpawnNextWave()
    {
      if (AreThereMoreWaves())
      {
        ShipBattleWave oneWave = _waves[0];

        if (oneWave.GetDestroyAllShips() != null)
        {
          SpawnWave(oneWave.SpawnEnemiesNum, oneWave.GetDestroyAllShips().SpawnDistance, oneWave.GetDestroyAllShips().SpawnDirection, false, 0);
        }
        else if (oneWave.GetDestroyPercentOfShips() != null)
        {
          SpawnWave(oneWave.SpawnEnemiesNum, oneWave.GetDestroyPercentOfShips().SpawnDistance, oneWave.GetDestroyPercentOfShips().SpawnDirection, false, 0);
        }
        else if (oneWave.GetDestroyTheTargets() != null)
        {
          SpawnWave(oneWave.SpawnEnemiesNum, oneWave.GetDestroyTheTargets().SpawnDistance, oneWave.GetDestroyTheTargets().SpawnDirection, false, oneWave.SpawnTargetsNum);
        }
        else if (oneWave.GetDestroyXNumberOfShips() != null)
        {
          SpawnWave(oneWave.SpawnEnemiesNum, oneWave.GetDestroyXNumberOfShips().SpawnDistance, oneWave.GetDestroyXNumberOfShips().SpawnDirection, false, 0);
        }
        else if (oneWave.GetSurviveXNumberOfTurns() != null)
        {
          SpawnWave(oneWave.SpawnEnemiesNum, oneWave.GetSurviveXNumberOfTurns().SpawnDistance, oneWave.GetSurviveXNumberOfTurns().SpawnDirection, false, 0);
        }

        _waves.Remove(oneWave);
      }
    }

    private void SpawnNewPortal(EnemyShip ship, Vector3 pos, Quaternion rotation)
    {
      // The effect uses identity rotation; the ship's facing is kept in the Portal and applied
      // when the ship appears.
      var portalEffect = Object.Instantiate(_world.GetShipBattleSettings().Prefabs.PortalPrefab, pos, Quaternion.identity) as GameObject;
      
      Portal portal = new Portal() { SpawnShip = ship, SpawnPosition = pos, SpawnRotation = rotation, Effect = portalEffect };

      _portals.Add(portal);
      _logic.GameDirector.FitAllShipsOnScreen(0.5f);
    }

    public void TrySpawnShipsFromPortals()
    {
      // Backwards because ready portals are removed in the loop. A portal with TurnsBeforeSpawn 0,
      // the default, releases its ship on the next call; a value of 2 waits two calls and spawns
      // on the third.
      for (int p = _portals.Count - 1; p >= 0; --p)
      {
        Portal portal = _portals[p];

        if (portal.TurnsBeforeSpawn <= 0)
        {
          var particleSystems = portal.Effect.GetComponentsInChildren<ParticleSystem>();
          
          // Loops are stopped so the effect's particles run out, and the auto-destroy component
          // goes only on the first system's object.
          particleSystems[0].gameObject.AddComponent<ParticleSystemAutoDestroy>();

          foreach (var ps in particleSystems)
          {
            ps.loop = false;
          }
          
          _world.SpawnNewEnemyShip(portal.SpawnShip, 
            portal.SpawnPosition, portal.SpawnRotation);

          _portals.Remove(portal);
        }
        else
        {
          portal.TurnsBeforeSpawn--;
        }
      }
    }

    public bool AreThereMoreWaves()
    {
      return _waves.Count > 0;
    }

    public bool AreTherePortals()
    {
      return _portals.Count > 0;
    }

    public List<Portal> GetPortalsList()
    {
      // Returns the live list, not a copy, so callers see and can change the pending portals.
      return _portals;
    }

    public Rect CalculateBounds(Rect rect)
    {
      // Grows the given rect to include each portal effect's x and y position; with no portals the
      // rect comes back unchanged.
      foreach (Portal p in _portals)
      {
        if (p == null) continue;
        rect.xMin = Mathf.Min(rect.xMin, p.Effect.transform.position.x);
        rect.xMax = Mathf.Max(rect.xMax, p.Effect.transform.position.x);
        rect.yMin = Mathf.Min(rect.yMin, p.Effect.transform.position.y);
        rect.yMax = Mathf.Max(rect.yMax, p.Effect.transform.position.y);
      }
      return rect;
    }

    public bool AreThereMoreWavesWithTargets()
    {
      foreach (ShipBattleWave w in _waves)
      {
        if (w.GetDestroyTheTargets() != null)
        {
          return true;
        }
      }
      return false;
    }

    public bool AreTherePortalsWithTargets()
    {
      foreach (Portal p in _portals)
      {
        if (p.SpawnShip.IsTarget)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Sums SpawnTargetsNum over the target waves still queued; waves already spawned no longer
    /// count.
    /// </summary>
    public int FutureTargetsinWavesCount()
    {
      int count = 0;
      foreach (ShipBattleWave w in _waves)
      {
        if (w.GetDestroyTheTargets() != null)
        {
          count += w.SpawnTargetsNum;
        }
      }
      return count;
    }
    
    public void PermanentlyHideWarningText()
    {
      _warning.Hide(true);
    }
    
    public class Portal
    {
      public GameObject Effect;
      public EnemyShip SpawnShip;
      public Vector3 SpawnPosition;
      public Quaternion SpawnRotation;
      /// <summary>
      /// Counted down by TrySpawnShipsFromPortals; the ship spawns once this is 0 or less.
      /// </summary>
      public int TurnsBeforeSpawn;
    }
  }
}
