/*
 * Offsets the object from its Awake position by device acceleration, scaled per axis.
 */
using UnityEngine; using System.Collections;

public class ParallaxTiltEffect : MonoBehaviour
{
	Vector3 initialPosition;
	Vector3 targetPosition;

	public float xDisplacement = 1;
	public float yDisplacement = 1;

	void Awake()
	{
		initialPosition = transform.position;
	}

	// Update is called once per frame
	void Update ()
	{
		targetPosition = initialPosition + new Vector3(xDisplacement * Input.acceleration.x, yDisplacement * Input.acceleration.y);
		// Fixed 0.3 per frame, so easing speed depends on frame rate.
		transform.position = Vector3.Lerp(transform.position, targetPosition, 0.3f);
	}
}
