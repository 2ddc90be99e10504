namespace Belletra
{
	/// <summary>
	/// Boss model shown during a run. Awake publishes the latest instance, so only one should exist
	/// per scene.
	/// </summary>
	public class Eggman : UnityEngine.MonoBehaviour
	{				
		//===============================================
		// Private Variables 
		//===============================================

		private static Eggman instance;
		private bool m_isLoaded;
		private bool m_isAnim;
		private bool m_isGetEmerald;
		/// <summary>
		/// Counts up to m_getEmeraldTime after load or play, then fires OnEggmanGetEmerald once.
		/// </summary>
		private float m_animTimer;

		[UnityEngine.SerializeField]
		private UnityEngine.Transform m_transform;

		[UnityEngine.SerializeField]
		private float m_getEmeraldTime = 4f;

		private UnityEngine.GameObject m_model;
		private string m_key;


		//===============================================
		// Properties 
		//===============================================		
		public static Eggman	Instance { get { return instance;} }
		public bool				IsAnim { get { return m_isAnim;} }

		//===============================================
		// Event Methods
		//===============================================		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			instance = this;
		}


		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			m_isLoaded		= false;
			m_isAnim		= false;
			m_isGetEmerald	= false;
			m_animTimer		= 0.0f;
			
			EventDispatch.RegisterInterest("OnGameFinished",  this);
			EventDispatch.RegisterInterest("OnGameSuspended", this);
		}
		

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// Nothing runs until OnLoadSeucces has instantiated the model, so neither event can
			// fire before loading finishes.
			if (m_isLoaded && m_model != null)
			{
				if (!m_isGetEmerald)
				{
					m_animTimer += UnityEngine.Time.deltaTime;
					// With the default of 4 seconds the event fires on the first frame after 4
					// seconds have built up; the flag keeps it from repeating.
					if (m_animTimer > m_getEmeraldTime)
					{				
						m_isGetEmerald = true;
						m_animTimer = 0f;
						EventDispatch.GenerateEvent("OnEggmanGetEmerald");
					}
				}

				if (m_isAnim)
				{
					// The end of the legacy animation clip is what hides the model, so the clip
					// must not loop or OnEggmanDisappeared never fires.
					if (!m_model.animation.isPlaying) 
					{
						EventDispatch.GenerateEvent("OnEggmanDisappeared");
						Invisible();
						m_isAnim = false;
					}
				}
			}
		}

		/// <summary>
		/// Ons the game finished.
		/// </summary>
		private void Event_OnGameFinished()
		{
			Invisible();
			m_isAnim = false;
		}
		
		/// <summary>
		/// Ons the game suspended.
		/// </summary>
		private void Event_OnGameSuspended()
		{
			Invisible();
			m_isAnim = false;
		}

		//===============================================
		// Public Methods 
		//===============================================
		/// <summary>
		/// Load this instance.
		/// </summary>
		public void Load()
		{
			string name;
			// A TokenID of 0 and any ID not matched below both fall back to the same model.
			if (ChaoTokenGenerator.Instance.TokenID == 0)
			{
				name = "Eggman_0";
			}
			else if (Constants.ChaoToken.GetID(Constants.ChaoToken.TYPE.GOLD) == ChaoTokenGenerator.Instance.TokenID)
			{
				name = "Eggman_1";
			}
			else if (Constants.ChaoToken.GetID(Constants.ChaoToken.TYPE.SILVER) == ChaoTokenGenerator.Instance.TokenID)
			{
				name = "Eggman_2";
			}
			else if (Constants.ChaoToken.GetID(Constants.ChaoToken.TYPE.COPPER) == ChaoTokenGenerator.Instance.TokenID)
			{
				name = "Eggman_3";
			}
			else
			{
				name = "Eggman_0";
			}

			// Cleared before the request so Update and IsLoaded report false while the download is
			// pending.
			m_isLoaded = false;
			// The returned key is used by the success callback to fetch and then unload the
			// bundle, so it must be stored before that callback runs.
			m_key = DLCManager.Instance.Load(DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA, name, new DidDownloadSuccess(OnLoadSeucces), new DidDownloadFailure(OnLoadFailure));

			m_isAnim		= false;
			m_isGetEmerald	= false;
			m_animTimer		= 0f;
		}


		/// <summary>
		/// Play this instance.
		/// </summary>
		public void play()
		{			
			// animation start
			m_model.SetActive(true);
			// m_model is null until loading succeeds, so play must be called only when IsLoaded is
			// true.
			m_model.animation.Play();
			
			m_isAnim		= true;
			m_isGetEmerald	= false;
			m_animTimer		= 0f;
		}
		

		/// <summary>
		/// Raises the load seucces event.
		/// </summary>
		/// <param name='result'>
		/// Result.
		/// </param>
		public void OnLoadSeucces(AssetBundleResult result)
		{			
			// A repeated Load replaces the earlier model instead of leaving a second one in the
			// scene.
			if (m_model != null) 
			{
				UnityEngine.Object.Destroy(m_model);
				m_model = null;
			}
			m_model = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(DLCManager.Instance.LoadGameObject(m_key));

			// set transform
			UnityEngine.Transform t = m_model.transform;
			// The prefab's own pose is saved first, then applied as local values under
			// m_transform, so the authored offset is kept relative to the parent.
			UnityEngine.Vector3 pos = t.position;
			UnityEngine.Quaternion rot = t.localRotation;
			UnityEngine.Vector3 scale = t.localScale;
			// Stays hidden until play activates it.
			m_model.SetActive (false);

			t.parent		= m_transform;
			t.localPosition	= pos;
			t.localRotation	= rot;
			t.localScale	= scale;

			// The bundle is released once the instance exists, so m_key cannot be used to load the
			// model a second time.
			DLCManager.Instance.Unload(m_key);

			m_isLoaded = true;
		}
		

		/// <summary>
		/// Raises the load failure event.
		/// </summary>
		/// <param name='result'>
		/// Result.
		/// </param>
		public void OnLoadFailure(AssetBundleResult result)
		{
			// nothing
		}
		
		/// <summary>
		/// Ises the loaded.
		/// </summary>
		/// <returns>
		/// The loaded.
		/// </returns>
		public bool IsLoaded()
		{
			return m_isLoaded;
		}
		
		/// <summary>
		/// Invisible this instance.
		/// </summary>
		public void Invisible()
		{				
			// Called from the game finished and suspended events too, which may arrive before a model exists.
			if (m_model != null)
			{
				m_model.SetActive (false);
			}
		}
		
		/// <summary>
		/// Destroy this instance.
		/// </summary>
		public void Destroy()
		{			
			// Leaves m_isAnim and m_animTimer untouched; Load and play reset them.
			m_model.SetActive (false);
			UnityEngine.Object.Destroy(m_model);
			m_model = null;

			m_isLoaded		= false;
			m_isGetEmerald	= false;
		}
	}
}
