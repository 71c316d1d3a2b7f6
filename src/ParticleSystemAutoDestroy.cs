/*
 * Destroys its GameObject once the attached ParticleSystem is no longer alive; without one,
 * nothing happens.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour
{
	private ParticleSystem _particleSystem;

	public void Start()
	{
		_particleSystem = GetComponent<ParticleSystem>();
	}

	public void Update()
	{
		if (_particleSystem && !_particleSystem.IsAlive())
		{
			Destroy( gameObject );
		}
	}
}
