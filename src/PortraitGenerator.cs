/*
 * Renders a character model through a dedicated camera into its render texture and copies the
 * result into Texture2D portraits for crew members and bounty targets. Each
 * SetPortraitTextureAsync overload either starts a coroutine when idle or queues a closure that
 * repeats the call. When a routine ends, it pops and runs the first queued closure, so these
 * requests run one at a time over the single shared character object and camera. A portrait is
 * made in steps: Init builds the model and places the camera, asset bundles are loaded, and the
 * load callback builds the character. The routine then waits for end of frame and reads the
 * camera's target texture into the portrait. SetRenderTextureSize must have given the camera a
 * target texture before any capture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CMS;
using Rennelor;
using BountyStars.UserModel;


public class PortraitGenerator : MonoBehaviour
{
    [SerializeField]
    private Camera renderTextureCamera;

    /// <summary>
    /// The one model in front of the camera. Init destroys and replaces it, so each capture
    /// overwrites the previous model.
    /// </summary>
    private GameObject character;

    /// <summary>
    /// True while a SetPortraitTextureAsync routine is generating; while it is set, further
    /// requests wait in _queue in first-in, first-out order.
    /// </summary>
    private bool _isGenerating;

    private List<Action> _queue = new List<Action>();

    /// <summary>
    /// Crew portraits keyed by crew definition Id. The stored entries are the same textures handed
    /// to renderers, and later hits copy their pixels instead of re-rendering.
    /// </summary>
    private Dictionary<string, Texture2D> _crewCache = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Rebuilds the model from the rig at this object's origin and places the camera at z -0.3 in
	/// front of it. Ability snapshots take their orthographic size and offsets from the rig's
	/// ability portrait setup; other portraits use size 0.03 and the rig's portrait offsets. For
	/// enemies the X offset is negated, which pairs with SetEnemyScale mirroring only non-enemy
	/// models.
	/// </summary>
	public void Init( CMS.CharacterRig rigDef, bool isEnemy, bool isAbilitySnapshot = false )
    {
        if (character != null)
            Destroy(character);

        character = CMS.CharacterRigUtils.GenerateCharacterModelFromRig(rigDef);
        character.transform.parent = transform;
        character.transform.localPosition = Vector3.zero;

        if(isAbilitySnapshot)
        {
            renderTextureCamera.orthographicSize = rigDef.AbilityPortraitSetup.CameraOrthSize;
        }
        else
        {
            renderTextureCamera.orthographicSize = 0.03f;
        }
        if (!isEnemy)
        {
            //Ability PORTRAITS
            if(isAbilitySnapshot)
            {
                renderTextureCamera.transform.localPosition = new Vector3(rigDef.AbilityPortraitSetup.XOffset, rigDef.AbilityPortraitSetup.YOffset, -0.3f);
            }
            else
            {
                renderTextureCamera.transform.localPosition = new Vector3(rigDef.PortraitCameraOffsetX, rigDef.PortraitCameraOffsetY, -0.3f);
            }
        }

        else if(isAbilitySnapshot)
        {
            renderTextureCamera.transform.localPosition = new Vector3(-rigDef.AbilityPortraitSetup.XOffset, rigDef.AbilityPortraitSetup.YOffset, -0.3f);
        }
        else
        {
            renderTextureCamera.transform.localPosition = new Vector3(-rigDef.PortraitCameraOffsetX, rigDef.PortraitCameraOffsetY, -0.3f);
        }
    }

    /// <summary>
    /// Sets the capture size. ReadPixels later copies this many pixels, so portrait textures
    /// (256x256 in the routines here) need to be at least this large.
    /// </summary>
    public void SetRenderTextureSize(int width, int height)
    {
        if (renderTextureCamera.targetTexture != null)
        {
            // The old texture is released and destroyed before being replaced so its GPU memory
            // and the object are freed. The new one has a 24-bit depth buffer.
            renderTextureCamera.targetTexture.Release();
            Destroy(renderTextureCamera.targetTexture);
        }

        renderTextureCamera.targetTexture = new RenderTexture(width, height, 24);
        RenderTexture.active = renderTextureCamera.targetTexture;
    }

    public void ClearCrewCache()
    {
        _crewCache.Clear();
    }

    /// <summary>
    /// If idle, the portrait is generated now; otherwise the same arguments are replayed from
    /// _queue when the current routine finishes.
    /// </summary>
    public void SetPortraitTextureAsync(BountyVisuals bountyVisuals, MeshRenderer renderer, System.Action onTextureLoadCompleted = null)
    {
        if (!_isGenerating)
        {
            StartCoroutine(SetBountyPortraitRoutine(true, bountyVisuals.Rig, bountyVisuals.Species, bountyVisuals.CharacterParts, renderer, onTextureLoadCompleted));
        }
        else
        {
            _queue.Add(() => { SetPortraitTextureAsync(bountyVisuals, renderer, onTextureLoadCompleted); });
        }
    }

    public void SetPortraitTextureAsync(CrewMember crewMember, MeshRenderer renderer, bool isEnemy = false)
    {
        if (!_isGenerating)
        {
            StartCoroutine(SetCrewPortraitRoutine(isEnemy, crewMember.CMSDef, renderer));
        }
        else
        {
            _queue.Add(() => { SetPortraitTextureAsync(crewMember, renderer, isEnemy); });
        }
    }

    public void SetPortraitTextureAsync(CrewMemberDefinition crewDef, MeshRenderer renderer, bool isEnemy = false)
    {
        if (!_isGenerating)
        {
            StartCoroutine(SetCrewPortraitRoutine(isEnemy, crewDef, renderer));
        }
        else
        {
            _queue.Add(() => { SetPortraitTextureAsync(crewDef, renderer, isEnemy); });
        }
    }

    /// <summary>
    /// The renderer is hidden while the portrait is made. It is checked again after the wait
    /// because it may be destroyed meanwhile, which Unity reports as null.
    /// </summary>
    private IEnumerator SetCrewPortraitRoutine(bool isEnemy, CrewMemberDefinition crewDef, MeshRenderer renderer)
    {
        if (renderer != null)
        {
            _isGenerating = true;
            renderer.enabled = false;
            Texture2D playerPortraitTexture = new Texture2D(256, 256);
            yield return StartCoroutine(GetPortraitFromCrewMemberDefinition(isEnemy, playerPortraitTexture, crewDef));

            if (renderer != null)
            {
                renderer.material.shader = Shader.Find("Unlit/Transparent");
                renderer.material.mainTexture = playerPortraitTexture;
                renderer.enabled = true;
            }
            else
            {
                Debug.LogWarning("Renderer provided to generator was destroyed / set to null whilst portrait was being generated");
            }
            // _isGenerating is cleared before the queue is drained, so the replayed request starts
            // its own coroutine instead of queueing itself again.
            _isGenerating = false;


        }
        else
        {
            Debug.LogWarning("Renderer provided to generator was null");
        }

        // Only one queued request is started here; the routine it starts drains the next one when
        // it ends.
        if (_queue.Count > 0)
        {
            var action = _queue[0];
            _queue.RemoveAt(0);
            action();
        }
    }
    private IEnumerator SetBountyPortraitRoutine(bool isEnemy, CharacterRig rig, Species species, List<CharacterParts> characterParts,  MeshRenderer renderer, Action onTextureLoadCompleted = null)
    {
        if (renderer != null)
        {
            _isGenerating = true;
            renderer.enabled = false;
            Texture2D portraitTexture = new Texture2D(256, 256);
            // This call always passes isEnemy as true, so bounty portraits use the enemy camera
            // offset and an unmirrored model whatever this routine was given.
            yield return StartCoroutine(GetBountyPortraitFromPartList(true, portraitTexture, rig, species, characterParts));

            if (renderer != null)
            {
                renderer.material.shader = Shader.Find("Unlit/Transparent");
                renderer.material.mainTexture = portraitTexture;
                renderer.enabled = true;
            
                // The callback runs only when the renderer survived and received the texture.
                if (onTextureLoadCompleted != null)
                    onTextureLoadCompleted();
            }
            else
            {
                Debug.LogWarning("Renderer provided to generator was destroyed / set to null whilst portrait was being generated");
            }
            _isGenerating = false;
        }
        else
        {
            Debug.LogError("Renderer provided to generator was null");
        }

        if (_queue.Count > 0)
        {
            var action = _queue[0];
            _queue.RemoveAt(0);
            action();
        }
    }

    /// <summary>
    /// Builds an RGBA32 copy without mipmaps. Every pixel equal to colour becomes fully transparent
    /// white, and every other pixel keeps its RGB with alpha forced to 1.
    /// </summary>
    private Texture2D RemoveColor(Color colour, Texture2D texture)
    {
        Texture2D newTexture = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);

        Color[] pixels = texture.GetPixels(0, 0, texture.width, texture.height);
        Color newCol = new Color(1, 1, 1, 0f);
        //Cycle through the pixels and remove any background colour
        for (int i = 0; i < pixels.Length; i++)
        {
            if (pixels[i] == colour)
            {
                pixels[i] = newCol;
            }
            else
            {
                pixels[i] = new Color(pixels[i].r, pixels[i].g, pixels[i].b, 1f);
            }
        }

        newTexture.SetPixels(pixels);
        newTexture.Apply();

        return newTexture;
    }

    public IEnumerator GetRandomPortraitFromSpecies(bool isEnemy, Texture2D portraitTexture, Species species, PortraitCache portraitCache)
    {
        // Bundles are deduplicated by URL; if a species lists the same URL twice, the first
        // version is used.
        Dictionary<string, int> bundles = new Dictionary<string, int>();
        for (int sidx = 0; sidx < species.AssetBundles.Length; sidx++)
        {
            ProcGenAssetBundle bundle = species.AssetBundles[sidx];
            if (!bundles.ContainsKey(bundle.URL))
            {
                bundles.Add(bundle.URL, bundle.Version);
            }
        }

        bool loaded = false;
        // Runs once the bundles are loaded. It rebuilds the model from the species, sets the scale
        // and portrait shader, then sets loaded so the wait loop below ends.
        Action<Dictionary<string, AssetBundle>> nextAction = (Dictionary<string, AssetBundle> loadedBundles) =>
   {

       Init(species.Rig, isEnemy);
       character.GetComponent<ProceduralCharacter>().GenerateCharacterFromSpecies(species, loadedBundles);
       SetEnemyScale(isEnemy);
       SetShaderRecursive(character.gameObject);
       loaded = true;
   };

        if (portraitCache != null)
        {
            // A given PortraitCache does the loading; without one, AssetBundleManager loads the
            // bundles directly.
            portraitCache.LoadGroupFromCacheOrDownload(bundles, nextAction);
        }
        else
        {
            AssetBundleManager.LoadGroupFromCacheOrDownload(bundles, nextAction, true, false);
        }

        while (!loaded)
            yield return null;

        // Waiting for end of frame lets the camera render the new model into its target texture
        // before it is read back.
        yield return new WaitForEndOfFrame();

        // ReadPixels copies from RenderTexture.active, so the camera's target is made active
        // first; Apply then uploads the pixels.
        RenderTexture.active = renderTextureCamera.targetTexture;
        portraitTexture.ReadPixels(new Rect(0, 0, renderTextureCamera.targetTexture.width, renderTextureCamera.targetTexture.height), 0, 0);
        portraitTexture.Apply();

        // The cache is released only after the capture, so it stays busy for the whole load and
        // render.
        if (portraitCache != null)
        {
            portraitCache.Unbusy();
        }
    }

    public IEnumerator GetBountyPortraitFromPartList(bool isEnemy, Texture2D portraitTexture, CharacterRig rig, Species species, List<CharacterParts> partsList, PortraitCache portraitCache = null)
    {
        // Init runs here and again in the load callback, so the model is rebuilt once the bundles
        // arrive.
        Init(rig, isEnemy);
        Dictionary<string, int> assetBundles = new Dictionary<string, int>();
        for (int sidx = 0; sidx < species.AssetBundles.Length; sidx++)
        {
            ProcGenAssetBundle bundle = species.AssetBundles[sidx];
            if (!assetBundles.ContainsKey(bundle.URL))
            {
                assetBundles.Add(bundle.URL, bundle.Version);
            }
        }

        if(assetBundles.Count == 0)
        {
            Debug.LogError("Bundles count is 0 for " + species.Id);
        }
        
        // With no bundles, loaded starts true. The wait below is then skipped and the capture
        // happens at the next frame end without waiting for the callback.
        bool loaded = (assetBundles.Count == 0);

        Action<Dictionary<string, AssetBundle>> nextAction = (Dictionary<string, AssetBundle> loadedBundles) =>
        {
          
            Init(rig, isEnemy);

            character.GetComponent<ProceduralCharacter>().GenerateCharacterFromParts(partsList, rig, loadedBundles);

            SetEnemyScale(isEnemy);
            SetShaderRecursive(character.gameObject);

            loaded = true;


        };

        if (portraitCache != null)
        {
            portraitCache.LoadGroupFromCacheOrDownload(assetBundles, nextAction);
        }
        else
        {
            AssetBundleManager.LoadGroupFromCacheOrDownload(assetBundles, nextAction, true, false);
        }

        while (!loaded)
            yield return null;

        yield return new WaitForEndOfFrame();

        RenderTexture.active = renderTextureCamera.targetTexture;
        portraitTexture.ReadPixels(new Rect(0, 0, renderTextureCamera.targetTexture.width, renderTextureCamera.targetTexture.height), 0, 0);
        portraitTexture.Apply();

        if (portraitCache != null)
        {
            portraitCache.Unbusy();
        }
    }


    public IEnumerator GetPortraitFromCrewMemberDefinition(bool isEnemy, Texture2D portraitTexture, CrewMemberDefinition crewDef, bool isAbilitySnapshot = false)
    {
        // Ability snapshots bypass the cache for both reading and writing. A hit copies all cached
        // pixels, so the target must match the cached texture's size.
        if (_crewCache.ContainsKey(crewDef.Id) && !isAbilitySnapshot)
        {
            portraitTexture.SetPixels(_crewCache[crewDef.Id].GetPixels());
            portraitTexture.Apply();
            yield return new WaitForEndOfFrame();

        }
        else
        {
            Character CMScharacter = crewDef.CharacterPortrait;
            // Camera placement uses the caller's isEnemy flag, while the scale set further down
            // uses the flag from the character data.
            Init(CMScharacter.Rig,isEnemy, isAbilitySnapshot);
            
            //Overwrite the bool is enemy by checking the data
            isEnemy = CMScharacter.IsEnemy;


            ProceduralCharacter procChar = character.GetComponent<ProceduralCharacter>();

            // The animation controller is picked from both the rig and the weapon type, and it is
            // set before the model is generated.
            CrewWeapons weaponDef = CMScharacter.Weapon;

            //Set the animation controller for the weapon type
            string controllerPath = CharacterRigUtils.GetAnimationcontrollerFromCharacterRig(CMScharacter.Rig, weaponDef.WeaponType);
            procChar.SetAnimationController(controllerPath);

            bool isLoaded = false;

            // The crew model comes from a single asset bundle. The callback builds it and sets
            // isLoaded, which the loop below polls once per frame.
            AssetBundleManager.LoadFromCacheOrDownload(crewDef.ObsatiaAsset.URL, crewDef.ObsatiaAsset.Version, (string id, AssetBundle assetBundle) =>
            {
                procChar.GenerateCharacterFromCMSCharacter(CMScharacter, assetBundle, false);
                isLoaded = true;
            }, true, false);

            while (!isLoaded) yield return null;

            SetEnemyScale(isEnemy);

            if(isAbilitySnapshot)
            {
                // Triggers the charge animation and waits six frame ends so the pose has advanced
                // before the capture.
                character.GetComponentInChildren<Animator>().SetTrigger("jump_to_charge");
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
            }

            SetShaderRecursive(procChar.gameObject);

            yield return new WaitForEndOfFrame();
            RenderTexture.active = renderTextureCamera.targetTexture;
            portraitTexture.ReadPixels(new Rect(0, 0, renderTextureCamera.targetTexture.width, renderTextureCamera.targetTexture.height), 0, 0);
            portraitTexture.Apply();

            if (!isAbilitySnapshot)
            {
                // The portrait texture itself is cached, not a copy of it.
                _crewCache[crewDef.Id] = portraitTexture;
            }
        }
    }

    /// <summary>
    /// Gives every renderer under go, go included, the portrait shader; reading .material gives
    /// each renderer its own material instance.
    /// </summary>
    private static void SetShaderRecursive(GameObject go)
    {
        Shader shader = Shader.Find("Unlit/Portrait");
        foreach (var rend in go.GetComponentsInChildren<Renderer>())
        {
            rend.material.shader = shader;
        }
    }

    /// <summary>
    /// Enemies keep unit scale; all others are mirrored on X with scale (-1, 1, 1).
    /// </summary>
    private void SetEnemyScale(bool isEnemy )
    {
        if(isEnemy)
        {
            character.transform.localScale = Vector3.one;
        }
        else
        {
            character.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    public void DestroyCharacter()
    {
        Destroy(character);
    }
}
