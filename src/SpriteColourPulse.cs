using UnityEngine; using System.Collections;

/// <summary>
/// Needs a tk2dBaseSprite on the same object; pulses colour forever from the first frame.
/// </summary>
public class SpriteColourPulse : MonoBehaviour
{
	public Color ColorFrom = Color.white;
	public Color ColorTo = Color.gray;
	public float PulseSpeed = 1;

	private tk2dBaseSprite _sprite;

	void Awake()
	{
		_sprite = GetComponent<tk2dBaseSprite>();
	}

	void Update()
	{
		//Generate value to lerp by
		float sin = Mathf.Sin(Time.time * PulseSpeed);

		//Crunch values from [-1 -> 1] to [0 -> 1]
		float lerpValue = sin / 2f + 0.5f;

		//Lerp by
		_sprite.color = Color.Lerp(ColorFrom, ColorTo, lerpValue);
	}
}
