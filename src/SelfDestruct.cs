/*
 * Destroys its own game object Time seconds after the component awakes.
 */
using UnityEngine;

public class SelfDestruct : MonoBehaviour 
{
	public float Time = 1f;

	void Awake()
	{
		Destroy( gameObject, Time );
	}
}
