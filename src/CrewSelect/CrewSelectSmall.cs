namespace CrewSelect
{
	using UnityEngine;

	/// <summary>
	/// Component for managing crew avatar/icon in the Crew select UI
	/// </summary>
	public class CrewSelectSmall : MonoBehaviour
	{
		[SerializeField]
		private TMPro.TextMeshPro _id;
		[SerializeField]
		private MeshRenderer _portrait;
		[SerializeField]
		private tk2dBaseSprite _typeSprite;
		[SerializeField]
		private tk2dSprite _greyOutSprite;
		[SerializeField]
		private MeshRenderer[] _stars;
		[SerializeField]
		private TMPro.TextMeshPro _levelText;
		[SerializeField]
		private GameObject _question;
		[SerializeField]
		private TMPro.TextMeshPro _outOfActionText;
		[SerializeField]
		private tk2dSprite _border;
		[SerializeField]
		private SegmentedHealthBar CrewHealthBar;
		[SerializeField]
		private Spinner _spinner;
		[SerializeField]
		private GameObject _upgrade;
		[SerializeField]
		private GameObject _experience;
		[SerializeField]
		private GameObject _invalidCrewMask;

		private bool _isValid = false;

		/// <summary>
		/// Reference to the glow mesh
		/// </summary>
		public MeshRenderer Glow;

		/// <summary>
		/// Reference to the collider for the button (currently the same as the game object)
		/// </summary>
		private Collider _collider;

		/// <summary>
		/// Reference to the crew member we are displaying
		/// </summary>
		[HideInInspector]
		public CrewMember _crewMember;

		/// <summary>
		/// Is the crew member display greyed out
		/// </summary>
		private bool _greyedOut
		{
			get;
			set;
		} 

        public bool OutOfAction { get; private set; }

        /// <summary>
        /// Is the crew member owned or unlocked
        /// </summary>
        private bool _isOwned;

		/// <summary>
		/// Unity initialization
		/// </summary>
		public void Awake()
		{
			_collider = gameObject.GetComponent<BoxCollider>();
			// Starts with the invalid mask hidden, so a card counts as valid until a caller marks
			// it otherwise.
			SetInvalid(false);
		}

		/// <summary>
		/// Initialize the component with the crew member to use
		/// </summary>
		/// <param name="crewDef">Crew def.</param>
		public void Init(CMS.CrewMemberDefinition crewDef)
		{
			// A definition alone has no level, so the card shows level 1.
			Init(1, crewDef);
		}

		/// <summary>
		/// Initialise with a crew member, updating the display to reflect
		/// </summary>
		/// <param name="crewMember">Crew member.</param>
		public void Init(CrewMember crewMember, bool isOutOfAction= false, bool isShowingUpgrades = false, bool isShowingExp = false, System.Collections.Generic.Dictionary<string,Texture2D> cache = null)
		{
			_crewMember = crewMember;
            // Cards are reused, so the highlight from a previous crew member is cleared here.
            SetHighlighted (false);
			if (CrewHealthBar != null)
			{
                CrewHealthBar.Init(crewMember.MaxHealth, false, false);
                CrewHealthBar.SetHealth (crewMember.Health);
			}
                
			
			// This overload resets OutOfAction and hides the out-of-action label, so the caller's
			// isOutOfAction flag has to be applied after it.
			Init(crewMember.Level, crewMember.CMSDef);

			_outOfActionText.gameObject.SetActive(isOutOfAction);

            //When greyed out, Icon is already being loaded
            if(cache != null)
            {
                // With a shared cache, only owned crew get their icon loaded here. Unowned cards
                // keep whatever portrait is already set. This depends on SetPlayerOwnership having
                // run before Init.
                if(_isOwned)
                {
                    LoadTexture(cache, crewMember.CMSDef.Icon,(Texture2D tex)=>
                        {
                            SetIcon(tex);
                        });
                }
            }
            else
            {
                LoadTexture(crewMember.CMSDef.Icon);
            }

			if (_upgrade != null)
			{
				_upgrade.SetActive(false);
			}

			if (_experience != null)
			{
				_experience.SetActive(false);
			}

            //Add ID of crew in debug mode
            if(Cheats.Enabled && Cheats.Instance.ShowCrewIds && _id != null)
            {
                string id = crewMember.CMSDef.Id;
                int idInt = 0;
                // A non-numeric id leaves idInt at 0, so only the exact-string branch can colour
                // it.
                int.TryParse(id, out idInt);
                _id.text = id;
                _id.GetComponent<MeshRenderer>().enabled = true;
                _id.gameObject.name = _id.text;
                if (idInt > 99)
                {
                    _id.color = new Color(0,1,0);
                }
                else if(id == "093e")
                {
                    _id.color = new Color(1,0,0);
                }
            }
            
			// Both flags must be true. Upgrades alone or experience alone show nothing.
			if (isShowingUpgrades && isShowingExp)
			{
				if(EvolutionUI.CanEvolve(crewMember, User.Instance.Inventory.EvolutionItems))
				{
					_upgrade.SetActive(true);
				}

				_experience.SetActive(true);
				_experience.GetComponent<CrewSelectSmallExperience>().Init(crewMember);
			}
		}

		/// <summary>
		/// Initialise the avatar based on the level provided and the definition
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="crewDef">Crew def.</param>
		public void Init(int level, CMS.CrewMemberDefinition crewDef)
		{
            OutOfAction = false;
			_outOfActionText.gameObject.SetActive(false);
            int starCount = _stars.Length;
            // Star i is shown when the rarity has more than i stars. For example, 3 stars with 5
            // renderers enables indices 0 to 2.
            for (int i = 0; i < starCount; i++)
            {
                _stars[i].enabled = crewDef.Rarity.NumberOfStars > i;
            }

            // Rarities above the serialized star count are clamped visually, not rejected.
            if (crewDef.Rarity.NumberOfStars > starCount)
            {
                Debug.LogWarningFormat("Requested Rarity {0} but there are only {1} stars serialized", crewDef.Rarity.NumberOfStars, starCount);
            }
            
            _levelText.textContainer.anchorPosition = TMPro.TextContainerAnchors.TopRight;
			_levelText.rectTransform.pivot = new UnityEngine.Vector2(0.5f, 0.5f);
            var pos = _levelText.transform.localPosition;
            _levelText.transform.localPosition = new UnityEngine.Vector3(pos.x, pos.y, _isOwned ? -0.5f : -0.2f);
            
            // Pads the level to two digits, so 7 shows as "07" and 123 stays "123".
            _levelText.text = level.ToString().PadLeft(2, '0');
            string colourType = SelectedSlot.CalcColourForType(crewDef.Class.ToClassType());
			string sprite = "crew_" + colourType;
			_typeSprite.SetSprite(sprite);

			// The spinner is only stopped here for owned crew. Otherwise it stays up until SetIcon
			// hides it.
			if (_isOwned && _spinner != null)
			{
				_spinner.Show(false, 0f);
			}
		}
        
		/// <summary>
		/// Resolves an icon through a URL-keyed cache shared between cards. The callback runs
		/// immediately on a cache hit, otherwise after the download.
		/// </summary>
		public void LoadTexture(System.Collections.Generic.Dictionary<string,Texture2D> cache,CMS.ObsatiaAssetDefinition asset, System.Action<Texture2D> callback)
        {
            
            if (asset.FileSize > 0)
            {
                if(cache.ContainsKey(asset.URL))
                {
                    callback(cache[asset.URL]);
                }
                else
                {
                    Rennelor.DownloadManager.LoadFromCacheOrDownload(this, asset, delegate(CMS.ObsatiaAssetDefinition callbackAssetData, WWW www)
                    {
                        // Another card may have cached the same URL while this download was in
                        // flight. The duplicate texture is destroyed and the cached one is used,
                        // so every card shares a single texture per URL.
                        if(cache.ContainsKey(asset.URL))
                        {
                            Destroy(www.texture);
                            callback(cache[asset.URL]);
                        }
                        else
                        {
                            // www.texture makes a new texture on every read, so it is read once.
                            Texture2D texture = www.texture;
                            cache.Add(callbackAssetData.URL,texture);
                            callback(texture);
                        }
                        
                        
                    }, null, false);
                }
            }
            else //CMS p4 build could not have icons hosted on the CDN yet, this fallsback to a local placeholder image
            {
                // Assets with FileSize 0 or less are never downloaded. A local placeholder texture
                // is used instead.
                callback(Resources.Load("Textures/MissingTexture") as Texture2D);
            }
        }

		/// <summary>
		/// Loads the texture from an asset
		/// </summary>
		/// <param name="icon">Icon.</param>
		private void LoadTexture(CMS.ObsatiaAssetDefinition icon)
		{
			Rennelor.DownloadManager.LoadFromCacheOrDownload(this, icon, delegate(CMS.ObsatiaAssetDefinition callbackAssetData, WWW www)
			{
				// The download can finish after this card is destroyed, and Unity's overloaded
				// equality makes a destroyed object compare equal to null.
				if (this != null)
				{
					SetIcon(www.texture);
				}
			}, null, false);
		}

		/// <summary>
		/// Gets the crew member associated with this display
		/// </summary>
		/// <returns>The crew member.</returns>
		public CrewMember GetCrewMember()
		{
			return _crewMember;
		}

		/// <summary>
		/// Sets the validity of the crew member. Will set a mask on the crew member avatar
		/// </summary>
		/// <param name="isInvalid">true if the crew is to be invalid</param>
		public void SetInvalid(bool isInvalid)
		{
			if (_invalidCrewMask != null)
			{
				_invalidCrewMask.SetActive(isInvalid);
				_isValid = !isInvalid; 
			}
		}

		/// <summary>
		/// Returns if the crew member is valid or not
		/// </summary>
		/// <returns><c>true</c>, if valid was ised, <c>false</c> otherwise.</returns>
		public bool IsValid()
		{
			return _isValid;
		}

		/// <summary>
		/// Sets the avatar icon for the crew member to the texture provided
		/// </summary>
		/// <param name="texture">Texture.</param>
		public void SetIcon(Texture2D texture)
		{
			if (_portrait != null)
			{
				// Accessing .material gives this renderer its own material instance, so changing
				// the shader and texture does not affect other cards.
				_portrait.material.shader = Shader.Find("Unlit/Transparent");
				_portrait.material.mainTexture = texture;
			}

			if (_spinner != null)
			{
				_spinner.Hide();
			}
		}

        public void SetCollisionActive(bool active)
        {
            // An out-of-action or greyed-out card keeps its collider state, so ordinary enable and
            // disable calls cannot reactivate it.
            if (!OutOfAction && !_greyedOut)
            {
                _collider.enabled = active;
            }
        }

		/// <summary>
		/// Greys out the crew member
		/// </summary>
		/// <param name="isGreyedOut">true if the crew member is to become greyed out</param>
		public void SetGreyedOut(bool isGreyedOut)
		{
			// The flag is always stored. The overlay and collider only change when the card is not
			// out of action, so the out-of-action grey overlay is never removed here.
			_greyedOut = isGreyedOut;
            if (!OutOfAction)
            {
                _greyOutSprite.gameObject.SetActive(isGreyedOut);
                gameObject.GetComponent<Collider>().enabled = !isGreyedOut;
            }
		}

		/// <summary>
		/// Sets if the avatar is highlighted or not
		/// </summary>
		/// <param name="isHighlighted">true if the crew member is highlighted</param>
		public void SetHighlighted(bool isHighlighted)
		{
			if (isHighlighted)
			{
				_border.SetSprite("crew_select_avatar_frame_highlight");
			}
			else
			{
				_border.SetSprite("crew_select_avatar_frame");
			}
		}

		/// <summary>
		/// Sets the crew members ownership
		/// </summary>
		/// <param name="isOwned">true if the player owns the crew member</param>
		public void SetPlayerOwnership(bool isOwned)
		{
			_isOwned = isOwned;
			_question.gameObject.SetActive(!_isOwned);
			_levelText.rectTransform.pivot = new UnityEngine.Vector2(0.5f, 0.5f);
			var pos = _levelText.transform.localPosition;
			// Owned cards place the level text further forward than locked ones.
			_levelText.transform.localPosition = new UnityEngine.Vector3(pos.x, pos.y, _isOwned ? -0.5f : -0.2f);
		}

        public void SetOutOfAction(bool deactivateColliders = true)
        {
            _outOfActionText.text = CMS.LocalisedStringsUtils.FindStringForKey("label_out_of_action_cr");
            _outOfActionText.gameObject.SetActive(true);
            _greyOutSprite.gameObject.SetActive(true);
            // The collider is disabled before OutOfAction is set. SetCollisionActive ignores calls
            // once OutOfAction is true.
            if (deactivateColliders)
            {
                SetCollisionActive(false);
            }
            OutOfAction = true;
        }

		public bool IsOwned()
		{
			return _isOwned;
		}

        public void ShowExperience(bool active)
        {
            _experience.SetActive(active);
        }
	}
}
