using UnityEngine;
using TMPro;
using System.Collections;

namespace SpaceBattle
{
	/// <summary>
	/// A target marker that grows in, pulses, and on Stop shrinks away and destroys itself. Awake
	/// finds the sprite and the child text, hides the text and starts the grow-and-pulse animation.
	/// SetSpecial shows the text and flags the marker, which ScanController uses to leave it
	/// running after a scan.
	/// </summary>
	public class TargetClip : MonoBehaviour 
	{
	
		// --------------------------------------------------------------------

		bool				_isSpecial = false;

		tk2dSprite			_sprite;
		TextMeshPro			_text;
		/// <summary>
		/// This keeps the run coroutine so Stop can halt it.
		/// </summary>
		Coroutine			_run;

		// --------------------------------------------------------------------

		void Awake()
		{
			_sprite = GetComponent<tk2dSprite>();
			_text = GetComponentInChildren<TextMeshPro>();
			_text.gameObject.SetActive(false);
	
			Run();
		}

		public void SetSpecial()
		{
			_isSpecial = true;
			_text.gameObject.SetActive(_isSpecial);
		}

		public bool IsSpecial()
		{
			return _isSpecial;
		}

		public void Run()
		{
			_run = StartCoroutine( Run_Coroutine() );
		}

		public void Stop()
		{
			// The pulse would go on setting the scale under the shrink.
			StopCoroutine( _run );
			// The shrink always starts from 0.5, the size the grow-in ends at, rather than from
			// the current pulsing scale.
			StartCoroutine( Stop_Coroutine() );
		}
		
		// --------------------------------------------------------------------
	
		IEnumerator Run_Coroutine()
		{
			float t = 0;
			float duration = 0.25f;
			while( t < duration )
			{
				t += Time.deltaTime;
				// The sprite grows from 0 to 0.5 over 0.25 s.
				_sprite.scale = Vector3.Lerp( Vector3.zero, Vector3.one * 0.5f, Mathf.SmoothStep( 0.0f, 1.0f, t / duration ) );
				yield return new WaitForEndOfFrame();
			}
			t = 0;
			
			// SmoothStep clamps on the last frame, so the pulse base is exactly 0.5.
			Vector3 originalScale = _sprite.scale;
			
			while( true )
			{
				t += Time.deltaTime * 20f;
				// Lerp clamps the negative half of the cosine, so the scale rests at the base half
				// the time and otherwise swells by up to 0.05.
				_sprite.scale = Vector3.Lerp( originalScale, originalScale + Vector3.one * 0.05f, Mathf.Cos( t ) );
				yield return new WaitForEndOfFrame();
			}
		}
		
		IEnumerator Stop_Coroutine()
		{
			float t = 0;
			float duration = 0.15f;
			while( t < duration )
			{
				t += Time.deltaTime;				
				_sprite.scale = Vector3.Lerp( Vector3.one * 0.5f, Vector3.zero, Mathf.SmoothStep( 0.0f, 1.0f, t / duration ) );
				yield return new WaitForEndOfFrame();
			}
			
			// The marker removes itself once the shrink finishes.
			Destroy( gameObject );
		}
	}
}
