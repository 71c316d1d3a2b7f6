using UnityEngine;

/// <summary>
/// Removes the whole object once the system and its children have no live particles.
/// </summary>
public class ParticleSystemAutoDestroy : MonoBehaviour
{
	private ParticleSystem ps;

	public void Start()
	{
		ps = GetComponent<ParticleSystem>();
	}

	public void Update()
	{
		// Guards against objects without a ParticleSystem, which then live forever.
		if (ps && !ps.IsAlive())
		{
			Destroy( gameObject );
		}
	}
}
