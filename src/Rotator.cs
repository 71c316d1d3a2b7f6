using UnityEngine;

public class Rotator : MonoBehaviour {

	public Vector3 degreesPerSecond = new Vector3(0f, 0f, 180f);
	// Update is called once per frame
	void Update () {
		// Scaled by deltaTime; the default 180 gives half a turn per second.
		this.transform.Rotate(Time.deltaTime * degreesPerSecond);
	}
}
