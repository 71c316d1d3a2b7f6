/*
 * Oscillates a sprite's scale and colour together each frame. Reset sets MinScale and ColorFrom at
 * once and restarts the phase from the current time; RemoveOffset puts the phase back on plain
 * Time.time.
 */
using UnityEngine; using System.Collections;

public class SpriteScaleColourPulse : MonoBehaviour
{
	public float MinScale = 0.75f;
	public float MaxScale = 1.0f;
	public float Frequency = 1;
	public Color ColorFrom = Color.white;
	public Color ColorTo = Color.gray;

	private tk2dBaseSprite _sprite;
	private float _offset;

	void Awake()
	{
		_sprite = GetComponent<tk2dBaseSprite>();
	}
	
	/// <summary>
	/// At the offset time the factor is 0.5; with Frequency 1 it peaks at 0.5 s and bottoms at 1.5
	/// s, a 2 s period.
	/// </summary>
	void Update()
	{
		//Crunch values from [-1f -> 1f] to [0f -> 1f]
		float lerpValue = (1 + Mathf.Sin(Mathf.PI * Frequency * (Time.time - _offset))) * 0.5f;

		//Set scale
		_sprite.scale = Mathf.Lerp(MinScale, MaxScale, lerpValue) * Vector3.one;
		//Set color
		_sprite.color = Color.Lerp(ColorFrom, ColorTo, lerpValue);
	}

	public void Reset()
	{
		_offset = Time.time;
		// _sprite is assigned in Awake, so this guards calls made before it.
		if( _sprite != null )
		{
		//Set scale
		_sprite.scale = Mathf.Lerp(MinScale, MaxScale, 0) * Vector3.one;
		//Set color
		_sprite.color = Color.Lerp(ColorFrom, ColorTo, 0);
}

	}

	public void RemoveOffset()
	{
		_offset = 0f;
	}

}
