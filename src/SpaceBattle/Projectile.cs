/*
 * Moves a particle projectile forward along its up axis at the speed stored by Init, then fades
 * its emission and destroys it one second after it passes its travel distance. Init picks the tint
 * and settings. Update needs Init to have run first, because it reads the stored speed. Other code
 * reads the side and freeze-ray flags, and the impact type derived from them.
 */
using UnityEngine;

namespace SpaceBattle
{
    public class Projectile : MonoBehaviour
    {
        [SerializeField] private ParticleSystem ParticleSystem;
        [SerializeField] private Color playerColor;
        [SerializeField] private Color enemyColor;

        private ProjectileSettings _settings;
        private LaserChain _laserChain;

        private float _distanceToTravel;
        private float _distanceTraveled;

        private bool _isEnemy;
        private bool _isFreezeRay;
        private bool _missed;

        /// <summary>
        /// The tint is chosen in precedence order. The side colour is applied first, a freeze ray
        /// overrides it, and a laser chain in any state other than Origin overrides both with
        /// white.
        /// </summary>
        public void Init(ProjectileSettings settings, float distanceToTravel, bool isEnemy, bool isFreezeRay, 
                         LaserChain laserChain)
        {
            _settings = settings;
            _distanceToTravel = distanceToTravel;
            _isEnemy = isEnemy;
            _isFreezeRay = isFreezeRay;
            _laserChain = laserChain;

            Color colorToUse = Color.white;
            if (_isEnemy)
            {
                colorToUse = enemyColor;
            }
            else
            {
                colorToUse = playerColor;
            }

            if (_isFreezeRay)
            {
                // A fresh settings object is built, so the passed-in one is not edited. Only Speed
                // is carried over, and Damage is zeroed.
                _settings = new ProjectileSettings();
                _settings.Speed = settings.Speed;
                _settings.Damage = 0;
                colorToUse = new Color32(80, 200, 255, 255);
            }

            if (_laserChain.LaserChainState != AbilitySystem.LaserChainState.Origin)
            {
                colorToUse = Color.white;
            }

            var projectileRenderer = ParticleSystem.GetComponent<ParticleSystemRenderer>();
            // Reading .material gives this renderer its own material instance, so the tint affects
            // only this projectile.
            projectileRenderer.material.SetColor("_TintColor", colorToUse);
        }

        /// <summary>
        /// Detaching the particle system keeps its live particles playing after this object is
        /// gone. Turning off looping lets it end on its own.
        /// </summary>
        private void OnDestroy()
        {
            if (ParticleSystem != null)
            {
                ParticleSystem.transform.SetParent(null);
                ParticleSystem.loop = false;
            }
        }

        void Update()
        {
            if (transform == null)
            {
                return;
            }

            // Position and distance use the same speed times delta. For example, at speed 10 and
            // 0.02 s frames it moves 0.2 units per frame, so a 5-unit travel distance is passed
            // after about 25 frames.
            transform.position += transform.up * Time.deltaTime * _settings.Speed;

            _distanceTraveled += Time.deltaTime * _settings.Speed;

            // _missed makes the fade and the delayed Destroy happen once. The projectile keeps
            // moving during its final second.
            if (_distanceTraveled > _distanceToTravel && !_missed)
            {
                _missed = true;
                var emission = ParticleSystem.emission;
                // The curve goes from 1 at time 0 to 0 at time 1, so with multiplier 32 the
                // emission rate falls from 32 to 0.
                AnimationCurve curve = new AnimationCurve();
                curve.AddKey(1f, 0f);
                curve.AddKey(0f, 1f);
                emission.rate = new ParticleSystem.MinMaxCurve(32, curve);

                ParticleSystem.loop = false;
                Destroy(gameObject, 1f);
            }
        }

        public SpaceBattleViewShip.DamageImpactType GetDamageImpactType()
        {
            return IsFreezeRay() 
                ? SpaceBattleViewShip.DamageImpactType.FreezeRay 
                : SpaceBattleViewShip.DamageImpactType.Lasers;
        }

        public bool IsEnemy()
        {
            return _isEnemy;
        }

        public bool IsFreezeRay()
        {
            return _isFreezeRay;
        }

        /// <summary>
        /// Holds chain data passed to Init, where only LaserChainState is read.
        /// </summary>
        public class LaserChain
        {
            public AbilitySystem.LaserChainState LaserChainState;
            public bool IsEnemyLaserChain;
            public int BounceCount;
            public ProjectileSettings ProjectileSettings;
            public int TurnCreated;
        }
    }
}
