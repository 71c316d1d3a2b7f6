/*
 * Pulses a sprite's colour from a coroutine between StartPulse and StopPulse, which restores the
 * colour captured at start. _coroutine marks a running pulse, so a second StartPulse does not
 * start another.
 */
using UnityEngine; using System.Collections;

public class SpriteColourPulseToggle : MonoBehaviour
{
	public Color ColorFrom = Color.white;
	public Color ColorTo = Color.gray;
	public float PulseSpeed = 1;

	[SerializeField]
	private tk2dBaseSprite SpriteInstance;

	private Coroutine _coroutine;

    public void StartPulse()
    {
        // Runs before the running check, so calling again mid-pulse captures the current blended
        // colour as ColorFrom.
        ColorFrom = SpriteInstance.color;
        if (_coroutine == null)
        {
			if (gameObject.activeInHierarchy)
			{
				_coroutine = StartCoroutine(Pulse_Coroutine());
			}
			else
			{
				Debug.LogWarning("Unable to start pulse as gameobject is inactive");
			}

        }
    }

    public void StopPulse()
    {

        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
            SpriteInstance.color = ColorFrom;
        }
    }

    private IEnumerator Pulse_Coroutine()
    {
        // The lerp factor is halved, so the colour swings only between ColorFrom and the midpoint
        // toward ColorTo.
        while (true)
        {
            //Generate value to lerp by
            float sin = Mathf.Sin(Time.time * PulseSpeed);

            //Crunch values from [-1 -> 1] to [0 -> 1]
            float lerpValue = sin / 2f + 0.5f;

            //Lerp by
            SpriteInstance.color = Color.Lerp(ColorFrom, ColorTo, 0.5f * lerpValue);

            yield return null;
        }
    }
}
