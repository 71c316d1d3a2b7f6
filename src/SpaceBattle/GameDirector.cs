/*
 * Frames the battle with the main camera. FitAllShipsOnScreen builds a world-space box around
 * every live ship on both sides, passes it through the wave system's CalculateBounds, and works
 * out the camera's target centre and orthographic size from the result. A coroutine run on the
 * GameWorld then eases the camera there. Only one fit runs at a time; its handle is kept in
 * _fitting.
 */
using System.Collections;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// Points the main camera at the battle.
    /// </summary>
    public class GameDirector
    {
        /// <summary>
        /// Space kept (world units) between the outermost ship or portal and the edge of the view.
        /// </summary>
        private const float Margin = 2f;

        private readonly GameWorld _world;
        private readonly WaveSystem _waveSystem;
        /// <summary>
        /// Handle of the last easing coroutine, so a new fit can stop it. It is not cleared when
        /// the coroutine finishes.
        /// </summary>
        private Coroutine _fitting;

        public GameDirector(GameWorld world, WaveSystem waveSystem)
        {
            _world = world;
            _waveSystem = waveSystem;
        }

        /// <summary>
        /// Moves and zooms the main camera over time seconds until every ship and pending portal
        /// is in view; a new call takes over from one still running.
        /// </summary>
        public void FitAllShipsOnScreen(float time)
        {
            Rect bounds = new Rect();
            // The first live ship seeds the box as a zero-size rect at its position; without this
            // the default rect at the origin would stretch the bounds to (0,0).
            bool started = false;
            foreach (SpaceBattleShipList side in new[] { _world.PlayerShips, _world.EnemyShips })
            {
                foreach (SpaceBattleViewShip ship in side.Ships)
                {
                    // Destroyed ships stay in the lists and read as null, so they are skipped.
                    if (ship == null) continue;
                    Vector3 position = ship.transform.position;
                    if (!started)
                    {
                        bounds = new Rect(position.x, position.y, 0f, 0f);
                        started = true;
                    }
                    bounds.xMin = Mathf.Min(bounds.xMin, position.x);
                    bounds.xMax = Mathf.Max(bounds.xMax, position.x);
                    bounds.yMin = Mathf.Min(bounds.yMin, position.y);
                    bounds.yMax = Mathf.Max(bounds.yMax, position.y);
                }
            }
            bounds = _waveSystem.CalculateBounds(bounds);

            Camera camera = Camera.main;
            Vector3 target = new Vector3((bounds.xMin + bounds.xMax) / 2f, (bounds.yMin + bounds.yMax) / 2f, camera.transform.position.z);
            // orthographicSize is half the view height, so the half-width is turned into a height
            // by dividing by aspect. Example: a box 20 wide and 6 tall at aspect 2 gives max(3, 5)
            // + 2 = 7.
            float size = Mathf.Max((bounds.yMax - bounds.yMin) / 2f, (bounds.xMax - bounds.xMin) / 2f / camera.aspect) + Margin;

            if (_fitting != null)
            {
                // GameDirector is not a MonoBehaviour, so the coroutine is started and stopped on
                // the GameWorld.
                _world.StopCoroutine(_fitting);
            }
            _fitting = _world.StartCoroutine(Fit_Coroutine(camera, target, size, time));
        }

        private IEnumerator Fit_Coroutine(Camera camera, Vector3 target, float size, float time)
        {
            Vector3 startPosition = camera.transform.position;
            float startSize = camera.orthographicSize;
            float t = 0;
            while (t < time)
            {
                t += Time.deltaTime;
                // On the last frame t / time can pass 1; SmoothStep clamps it, so the camera never
                // overshoots.
                float tSmooth = Mathf.SmoothStep(0.0f, 1.0f, t / time);
                camera.transform.position = Vector3.Lerp(startPosition, target, tSmooth);
                camera.orthographicSize = Mathf.Lerp(startSize, size, tSmooth);
                yield return null;
            }
            // When time is zero or less the loop never runs, and the camera jumps straight to the
            // target.
            camera.transform.position = target;
            camera.orthographicSize = size;
        }
    }
}
