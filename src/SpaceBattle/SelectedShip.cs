using UnityEngine;
using System.Collections;

namespace SpaceBattle
{
    /// <summary>
    /// A selection marker that follows TargetShip and pulses its sprite's scale. Show snaps it onto
    /// the target and makes it opaque white, and Hide makes it fully transparent. Awake hides it
    /// and starts the pulse, and the pulse also moves the marker to TargetShip every frame while
    /// one is set.
    /// </summary>
    public class SelectedShip : MonoBehaviour
    {
		// --------------------------------------------------

		public tk2dSprite			Sprite;
		internal Transform			TargetShip;
		Coroutine					_pulse;
		
		// --------------------------------------------------

		void Awake()
		{
			Hide();
			
			Start();
		}

		public void Start()
		{
			// The engine calls Start again after Awake has; the pulse runs once.
			if( _pulse == null )
				_pulse = StartCoroutine( Run_Coroutine() );
		}

		IEnumerator Run_Coroutine()
		{
			
			float t = 0;

			// Starting from Awake, the coroutine runs up to its first yield at once, so the base
			// scale is the sprite's scale at Awake.
			Vector3 originalScale = Sprite.scale;

			while( true )
			{
				t += Time.deltaTime * 20f;
				// Lerp clamps the negative half of the cosine, so for half of each roughly 0.31 s
				// cycle the scale rests at the base. In the other half it swells by up to 0.05.
				Sprite.scale = Vector3.Lerp( originalScale, originalScale + Vector3.one * 0.05f, Mathf.Cos( t ) );
				if (TargetShip) {
					transform.position = TargetShip.position;
				}
				yield return new WaitForEndOfFrame();
			}
		}

		public void Show()
		{
			// Show needs TargetShip to be set first.
			transform.position = TargetShip.position;
			Sprite.color = new Color32(255, 255, 255, 255);
		}
		
		public void Hide()
		{
			Sprite.color = new Color32(0, 0, 0, 0);
		}
		
		// --------------------------------------------------
	}
}
