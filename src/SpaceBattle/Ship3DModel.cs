using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SpaceBattle
{
	/// <summary>
	/// Prepares and animates a ship's 3D model. Awake gathers the mesh renderers under Model and
	/// the trail, engine and weapon points, gives every mesh one shared cel-shaded material, and
	/// measures Radius. Because the material is shared, colour, flash and texture changes apply to
	/// the whole model at once. Init attaches engine trails, and weapon positions are handed out in
	/// turn. Flash, MultipleFlash and Stretch animate the material and Model's scale through
	/// coroutines. Explode breaks the meshes into drifting parts that dissolve, then destroys the
	/// ship.
	/// </summary>
	public class Ship3DModel : MonoBehaviour 
	{
		// --------------------------------------------------------------------

		public Transform                Root;
		public Transform                Model;
		public Transform                Weapons;
		public Transform                Trails;
		public Transform                Engines;
		public Texture[]				Textures;

		MeshRenderer[]                  _meshes;
		Transform[]                     _weapons;	
		Transform[]                     _trails;
		Transform[]						_engines;

		/// <summary>
		/// This is the next weapon point to hand out. It wraps back to 0 after the last one.
		/// </summary>
		int                             _weaponIndex = 0;

		Material                        _material;

		/// <summary>
		/// Awake overwrites any value set in the inspector with the measured size.
		/// </summary>
		public float					Radius = 0;
		public float 					TrailSize = 0.05f;

		// --------------------------------------------------------------------

		void Awake()
		{
            // Model itself is excluded; only its children and their descendants are searched.
            Transform[] transforms = GetComponentNoRoot<Transform>( Model );
            List<MeshRenderer> meshes = new List<MeshRenderer>();
            foreach ( Transform t in transforms )
            {
                MeshRenderer meshRenderer = t.GetComponent<MeshRenderer> ();
                if( meshRenderer )
                {
                    meshes.Add( meshRenderer );
                }
            }
			_meshes = meshes.ToArray();
			_trails = GetComponentNoRoot< Transform >( Trails );
			if( Engines != null ) {
				_engines = GetComponentNoRoot< Transform >( Engines );
			}
			_weapons = GetComponentNoRoot< Transform >( Weapons );

			// Awake needs at least one mesh. The first mesh's material instance is assigned to all
			// meshes, so they share one material.
			_material = _meshes[0].material;
			foreach( MeshRenderer mesh in _meshes )
			{
				mesh.material = _material;
			}

			Radius = CalculateSize();

			_material.shader = Shader.Find( "Custom/CelShadingForward" );
			_material.SetFloat( "_RimPower", 1.0f );
			_material.SetColor( "_RimColor", new Color32( 128, 128, 128, 128 ) );
			// Each engine point must carry a MeshRenderer to receive the engine shader.
			if (_engines != null && _engines.Length > 0) {
				foreach (Transform t in _engines) {
					Material engineMaterial = t.GetComponent<MeshRenderer>().material;
					if (engineMaterial != null)
						engineMaterial.shader = Shader.Find( "Studio/Procedurals/Standard_Vertical" );
				}
			}
		}

		/// <summary>
		/// Walks the direct children of root and collects T from each child and its active
		/// descendants. Components on root itself are skipped.
		/// </summary>
		T[] GetComponentNoRoot< T >( Transform root ) where T : Component
		{
			List< T > list = new List< T >();
			foreach( Transform t in root )
			{
				T[] components = t.GetComponentsInChildren< T >();
				if( components != null )
				{
					foreach( T component in components )
						list.Add( component );
				}
			}
			return list.ToArray();			
		}

		public void TurnOffEngines()
		{
			if( Engines != null )
				Engines.gameObject.SetActive( false );
		}		
		
		public void Init( GameObject engineTrailPrefab, Color trailColor )
		{
			// Init resets the weapon order, so firing starts again at the first weapon point.
			_weaponIndex = 0;
			
			// Setup the trails...
			foreach( Transform trail in _trails )
			{
				GameObject go = Instantiate( engineTrailPrefab, trail.position, Quaternion.identity ) as GameObject;
				
				// Trails are parented to their points so they follow the ship.
				go.transform.SetParent( trail );
			
				TrailRenderer trailRenderer = go.GetComponent< TrailRenderer >();
				trailRenderer.startWidth = TrailSize;
				trailRenderer.material.SetColor( "_TintColor", trailColor );
			}
		}

		public void Explode( Transform parent = null )
		{
			SetModelColor( Color.white );
			
			foreach( MeshRenderer mr in _meshes )
			{
				Transform t = mr.transform;
			
				Rigidbody body = mr.gameObject.AddComponent< Rigidbody >();
				if( body )
				{
					// The Vector2 from insideUnitCircle becomes a Vector3 with z 0, so parts drift
					// in the x-y plane at a speed below 1.
					body.velocity = Random.insideUnitCircle;
					body.angularVelocity = Random.onUnitSphere;
					body.useGravity = false;
					// The local position is set before re-parenting. Changing the parent keeps the
					// world position, so parts scatter around the ship and then detach, surviving
					// the Destroy below.
					t.localPosition = Random.onUnitSphere * 0.33f;
					t.localRotation = Random.rotation;
					t.parent = parent;
				}

				if( body != null )
				{
					MeshRenderer renderer = body.gameObject.GetComponent< MeshRenderer >();
					if( renderer != null )
					{
						ShipPartDissolve dissolve = body.gameObject.AddComponent< ShipPartDissolve >();
						dissolve.Init( renderer );
					}						
				}
			}

			Destroy( gameObject );
		}

		public Vector3 GetActiveWeaponPosition()
		{
			// Weapon points are used round-robin. With three points, successive calls return 0, 1,
			// 2, 0. At least one weapon point is required.
			Vector3 position = _weapons[_weaponIndex].position;
			if( ++_weaponIndex >= _weapons.Length )
				_weaponIndex = 0;

			return position;
		}

		public void MoveToWeaponLevel()
		{
			float level = 0;
			foreach( Transform w in _weapons )
			{
				level += w.localPosition.y;
			}
			// The level is the mean local height of the weapon points. For example, points at y
			// 0.2 and 0.4 give 0.3.
			level /= _weapons.Length;
	
			Vector3 position = transform.position;
			// World z becomes Root's local y plus the weapon level, scaled by this transform's z
			// scale. For example, (1 + 0.3) * 2 gives z 2.6.
			position.z = ( ( Root.localPosition.y +
							 level ) * transform.localScale.z );
	
			transform.position = position;
		}

		public void ChangeTexture( CMS.ShipTexture textureID )
		{
			// The enum value is used directly as an index into Textures.
			int textureIndex = (int) textureID;
			_material.SetTexture( "_MainTex", Textures[ textureIndex ] );
		}

		public void SetModelColor( Color color )
		{
			_material.SetColor( "_Color", color );
		}

		public float CalculateSize()
		{
			// The bounds start as a zero box at the origin, so the origin is always inside them.
			// Each mesh adds its own local-space bounds. The result is half the box diagonal:
			// extents (1, 0.5, 0.5) give about 1.22.
			MeshFilter[] meshFilters = GetComponentNoRoot< MeshFilter >( Model );

			Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
			foreach( MeshFilter meshFilter in meshFilters )
			{
				bounds.Encapsulate(meshFilter.mesh.bounds);
			}
			
			return bounds.extents.magnitude;
		}

		public void MultipleFlash( Color color, float time = 1, bool instant = false, int count = 1)
		{
			StartCoroutine( MultipleFlash_Coroutine( color, time, instant, count ) );
		}

		IEnumerator MultipleFlash_Coroutine( Color color, float time, bool instant, int count = 1)
		{
			int timesPlayed = 0;
			while (timesPlayed < count) {
				timesPlayed++;
				// Each flash waits for the previous one to finish, so count flashes take count *
				// time in total.
				yield return StartCoroutine( Flash_Coroutine( color, time, instant ) );
			}
		}

		public void Flash( Color color, float time = 1, bool instant = false )
		{
			StartCoroutine( Flash_Coroutine( color, time, instant ) );
		}

		IEnumerator Flash_Coroutine( Color color, float time, bool instant )
		{
			Color originColor = Color.black;
			Color targetColor = color;
			
			// -----------------------------------
			
			float t = 0;
			// The flash rises from black to color over the first half of the time, then falls back
			// over the second half. SmoothStep clamps, so each half ends exactly on its end
			// colour.
			float halfTime = time / 2;
			while( t < halfTime )
			{
				t += Time.deltaTime;
				// When instant is set, the first half holds the full colour and the second half
				// goes straight to black.
				float tSmooth = instant ? 1.0f : Mathf.SmoothStep( 0.0f, 1.0f, t / halfTime );
				Color c = Color.Lerp( originColor, targetColor, tSmooth );
				_material.SetColor( "_AdditiveColor", c );
				yield return null;
			}
			
			// -----------------------------------
			
			t = 0;
			while( t < halfTime )
			{
				t += Time.deltaTime;
				float tSmooth = instant ? 1.0f : Mathf.SmoothStep( 0.0f, 1.0f, t / halfTime );
				Color c = Color.Lerp( targetColor, originColor, tSmooth );
				_material.SetColor( "_AdditiveColor", c );
				yield return null;
			}
		}

		public void Stretch( float time = 1 )
		{
			StartCoroutine( Stretch_Coroutine( time ) );
		}

		IEnumerator Stretch_Coroutine( float time )
		{
			float variation = 0.1f;

			// Each axis gets its own factor between 0.9 and 1.1.
			Vector3 target = new Vector3(
				Random.Range( 1.0f - variation, 1.0f + variation ),
				Random.Range( 1.0f - variation, 1.0f + variation ),
				Random.Range( 1.0f - variation, 1.0f + variation ) );

			// -----------------------------------

			float t = 0;
			float halfTime = time / 2;
			while( t < halfTime )
			{
				t += Time.deltaTime;
				float tSmooth = Mathf.SmoothStep( 0.0f, 1.0f, t / halfTime );
				Model.localScale = Vector3.Lerp( Vector3.one, target, tSmooth );
				yield return null;
			}

			// -----------------------------------

			t = 0;
			while( t < halfTime )
			{
				t += Time.deltaTime;
				float tSmooth = Mathf.SmoothStep( 0.0f, 1.0f, t / halfTime );
				// The stretch always returns Model to unit scale, whatever its scale was before.
				Model.localScale = Vector3.Lerp( target, Vector3.one, tSmooth );
				yield return null;
			}
		}
	}
}
