/*
 * Plays a scan sweep over the enemy ships and then clears it. Scan records the live enemy ships
 * and their positions, then over 0.4 unscaled seconds shrinks the mask's vertical scale from 1 to
 * 0 while a flickering scanline moves down. A TargetClip marker drops on each ship once the sweep
 * passes its viewport height. After a one-second pause the markers of ships that are not the
 * target are stopped one at a time. Clear waits on the shared _isScanRunning flag for a running
 * scan to end, stops every marker, then grows the mask back to full height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rennelor;

namespace SpaceBattle
{
	public class ScanController : MonoBehaviour 
	{
		// --------------------------------------------------------------------

		public Camera 				UICamera;
		
		public GameWorld			World;
		public tk2dUIMask			Mask;
		public GameObject 			Target;
		public tk2dSprite			Scanline;
		
		List<TargetClip>			_targets = new List<TargetClip>();
		
		bool 						_isScanRunning;

		// --------------------------------------------------------------------

		void Awake()
		{
			_isScanRunning = false;
		}

		public void Scan()
		{
			StartCoroutine( Scan_Coroutine( 0.4f ) );
		}

		public void Clear()
		{
			StartCoroutine( Clear_Coroutine( 0.25f ) );
		}

		public void ClearAllTargets()
		{
			foreach( TargetClip target in _targets )
			{
				if( target != null )
					target.Stop();				
			}
		}
		
		// --------------------------------------------------------------------

		
		IEnumerator Scan_Coroutine( float duration )
		{
			MonoBehaviourSingleton<AudioLib>.Instance.PlayOneShotSFX( SoundEffects.Instance.sounds.BattleEnd.Clip );
		
			_isScanRunning = true;

			// Each scan replaces the list, so ClearAllTargets and the stop loop below only reach
			// the markers made by the latest scan.
			_targets = new List<TargetClip>();
			
			List<SpaceBattleViewShip> ships = new List<SpaceBattleViewShip>();
			// Positions are read once, in step with ships by index, so each marker lands where its
			// ship was when the scan began.
			List<Vector3> shipPositions = new List<Vector3>();
			
			foreach( SpaceBattleViewShip ship in World.EnemyShips.Ships )
			{
				if( ship != null )
				{
					ships.Add( ship );
					shipPositions.Add( ship.transform.position );
				}
					
			}
			

			float t = 0;
			do
			{
				t += Time.unscaledDeltaTime;
				float percent = t / duration;
				// Lerp clamps percent to 0..1, so the scanline runs from 1 down to 0. For example,
				// at t 0.2 of 0.4, percent is 0.5 and SmoothStep gives 0.5.
				float scanline = Mathf.SmoothStep( 1.0f, 0.0f, Mathf.Lerp( 0.0f, 1.0f, percent ) );

				// -----
				
				if( t >= duration )
					scanline = -9999f;
				
				// On the last frame the scanline is -9999, so the check below marks every
				// on-screen ship still left in the list.
				Vector3 scale = Mask.transform.localScale;
				scale.y = scanline;
				Mask.transform.localScale = scale;
				
				Vector3 position = Scanline.transform.position;
				// A scanline of 1 puts the line at y +10 and 0 puts it at -10. Lerp clamps, so
				// -9999 also gives -10.
				position = new Vector3( 0, Mathf.Lerp( -10, +10, scanline ), 0 );
				Scanline.transform.position = position;
				
				// The colour is re-rolled every frame to flicker, with alpha between 0 and 0.75.
				Scanline.color = new Color( 0.5f + Random.value, 0.5f + Random.value, 0.5f + Random.value, Random.value * 0.75f );
				
				// The release sound plays at most once per frame, even when several ships are
				// passed together.
				bool soundPlayedThisIteration = false;
				
				// The loop walks backwards because matched entries are removed from both lists
				// during the loop.
				for( int i = ships.Count - 1 ; i >= 0; i-- )
				{
					SpaceBattleViewShip ship = ships[i];
					if( ship == null )
						continue;
				
					// Viewport y runs from 0 at the bottom to 1 at the top. A ship is marked once
					// the falling scanline drops below its height.
					Vector3 viewportPosition = Camera.main.WorldToViewportPoint( shipPositions[i] );
					if( scanline < viewportPosition.y )
					{		
						GameObject go = Instantiate( Target, shipPositions[i], Quaternion.identity ) as GameObject;
						
						TargetClip clip = go.AddComponent< TargetClip >();
						_targets.Add( clip );
						
						if( ship.IsTarget )
						{
							clip.SetSpecial();
						}

						// Removing the pair keeps the two lists aligned and marks each ship only
						// once.
						ships.Remove( ships[i] );
						shipPositions.Remove( shipPositions[i] );

						if(!soundPlayedThisIteration) {
							Rennelor.MonoBehaviourSingleton<AudioLib>.Instance.PlayOneShotSFX( SoundEffects.Instance.sounds.Release.Clip );
							soundPlayedThisIteration = true;
						}
	
					}
				}
				
				yield return new WaitForEndOfFrame();
			}while( t < duration );
			
			// --------------------
			
			Scanline.color = new Color( 1, 1, 1, 0 );

			yield return new WaitForSeconds( 1f );
			
			foreach( TargetClip target in _targets )
			{
				yield return new WaitForSeconds( 0.1f );
				// The target ship's marker keeps pulsing until ClearAllTargets stops it.
				if( target != null && target.IsSpecial() == false )
					target.Stop();
			}
		
			// The flag drops only after every stop has been started, so Clear waits for the whole
			// sequence.
			_isScanRunning = false;
		}

		IEnumerator Clear_Coroutine( float duration )
		{
			MonoBehaviourSingleton<AudioLib>.Instance.PlayOneShotSFX( SoundEffects.Instance.sounds.BattleStart.Clip );
			while( _isScanRunning )
				yield return new WaitForEndOfFrame();
			ClearAllTargets();
		
			float t = 0;
			
			while( t < duration )
			{
				if( _isScanRunning )
				{
					// Wait till all the scan & stop ships finish...
					yield return new WaitForEndOfFrame();
				}
				else
				{
					t += Time.unscaledDeltaTime;
					// Progress is measured over half the duration. For example, at t 0.0625 of
					// 0.25, percent is 0.5 and the mask is at half height. The mask reaches full
					// height by 0.125 s and holds there.
					float percent = t / ( duration / 2f );
					float scanline = Mathf.Lerp( 0.0f, 1.0f, Mathf.SmoothStep( 0.0f, 1.0f, percent ) );
					
					Vector3 scale = Mask.transform.localScale;
					scale.y = scanline;
					Mask.transform.localScale = scale;
					
					yield return new WaitForEndOfFrame();
				}
			}
		}

		// --------------------------------------------------------------------
	}
}
