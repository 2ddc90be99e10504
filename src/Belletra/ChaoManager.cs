/*
 * Loads and shows up to three characters, one per enChaoSlot (leader, sub, rental). Load asks
 * DataMediator for each slot's 3D id and requests every positive id from DLCManager. When the last
 * success callback arrives, ChaoInstantiate builds each character on either its front holder or
 * its normal holder object. Update makes this object follow frame-to-frame movement of the object
 * named World and then ease back toward its local origin. Registered game events switch animation
 * clips, and each switch starts a coroutine that waits for the clip to stop before playing the
 * next clip. Per-slot state sits in parallel arrays indexed by enChaoSlot, and Destroy clears it
 * after a load fade-out.
 */
using System.Collections;
using UnityEngine;

namespace Belletra
{
	//キャラクター管理クラス
	public class ChaoManager : MonoBehaviour
    {
        /// <summary>
        /// Divisor for the per-frame easing toward the local origin in Update: each frame closes
        /// 1/m_chaoMoveTime of the remaining gap, scaled by Time.timeScale. It must be nonzero, or
        /// the division yields infinite or NaN positions.
        /// </summary>
        [SerializeField] private float m_chaoMoveTime = 10;

        /// <summary>
        /// Normal holder objects, one per slot and indexed by enChaoSlot. Start and the other loops
        /// index them up to m_chao.Length (3), so the inspector must assign at least three.
        /// </summary>
        [SerializeField] private GameObject[] m_chaoTransform = null;
        /// <summary>
        /// Front holder objects, paired slot by slot with m_chaoTransform. For a set slot, only one
        /// of the pair is active after ChaoInstantiate.
        /// </summary>
        [SerializeField] private GameObject[] m_chaoFrontTransform = null;

        /// <summary>
        /// Start re-parents this object here, and Update uses this transform's local rotation to
        /// turn world movement into local space.
        /// </summary>
        [SerializeField] private Transform m_parentTransform = null;

        /// <summary>
        /// Found by name in Update and cached, and its local position is sampled once per frame.
        /// </summary>
        private Transform m_worldTransform = null;
        
        /// <summary>
        /// Becomes true only at the end of ChaoInstantiate, and Load clears it again.
        /// </summary>
        private bool m_loaded = false;
        /// <summary>
        /// Number of DLC loads still outstanding. Load counts requests up, and OnLoadSeucces counts
        /// them down.
        /// </summary>
        private int m_loadCount = 0;
        /// <summary>
        /// Set by Destroy so that the next Update calls Resources.UnloadUnusedAssets exactly once.
        /// </summary>
        private bool m_isDestroy = false;

        /// <summary>
        /// Previous and current local positions of World, so that Update can compute one frame's
        /// movement.
        /// </summary>
        private Vector3 m_preWorldPos = Vector3.zero;
		private Vector3 m_worldPos = Vector3.zero;

        [SerializeField]
        private ParticleSystem m_busyEffectBase;

        /// <summary>
        /// Per-slot arrays, all sized by enChaoSlot_count and indexed by slot: the created Chao,
        /// its 3D id, whether a load was requested, whether it flies in front, and the DLC key
        /// returned by DLCManager.Load.
        /// </summary>
        private Chao[] m_chao = new Chao[(int)enChaoSlot.enChaoSlot_count];
        private int[] m_chaoID = new int[(int)enChaoSlot.enChaoSlot_count];
        private bool[] m_isSet = new bool[(int)enChaoSlot.enChaoSlot_count];
        private bool[] m_isFront = new bool[(int)enChaoSlot.enChaoSlot_count];
        private string[] m_keyes = new string[(int)enChaoSlot.enChaoSlot_count];

        /// <summary>
        /// Clip name prefixes for the front holders, indexed by slot. A clip name is the prefix
        /// plus the numeric value of an enChaoAnimSlot, for example "Front_Leader_Flying_" + 5
        /// gives "Front_Leader_Flying_5" for enAnim_Wait.
        /// </summary>
        private string[] m_frontAnimationNames = { "Front_Leader_Flying_", "Front_Sub_Flying_", "Front_Rental_Flying_" };

        /// <summary>
        /// These values become the numeric suffix of clip names: Set 0, FrontWait 1, Damage 2,
        /// Revive 3, Return 4, Wait 5.
        /// </summary>
        private enum enChaoAnimSlot
        {
            enAnim_Set,
            enAnim_FrontWait,
            enAnim_Damage,
            enAnim_Revive,
            enAnim_Return,
            enAnim_Wait,

            enAnim_count
        }

        /// <summary>
        /// Clip name prefixes for the normal holders, indexed by slot. "Sub_Flying_" + 0 gives
        /// "Sub_Flying_0" for enAnim_Set.
        /// </summary>
        private string[] m_animationNames = { "Leader_Flying_", "Sub_Flying_", "Rental_Flying_" };

        /// <summary>
        /// Slot order here fixes the index used by every per-slot array and by the PowerUps.Source
        /// shift in ChaoInstantiate.
        /// </summary>
        public enum enChaoSlot
        {
            enSlot_Leader,
            enSlot_Sub,
            enSlot_Rental,

            enChaoSlot_count
        }

        private AnimationEvent[,] m_animationEvents = new AnimationEvent[ (int)enChaoSlot.enChaoSlot_count, (int)enChaoAnimSlot.enAnim_count ];

        /// <summary>
        /// Set in Awake, so the most recent Awake wins if more than one manager exists.
        /// </summary>
        private static ChaoManager instance = null;

        #region プロパティ
        public ParticleSystem BusyEffectBase { get { return m_busyEffectBase; } }
        public static ChaoManager Instance { get { return instance; } }

        /// <summary>
        /// Returns the normal holder's transform for the slot, or null when no holder object is
        /// assigned.
        /// </summary>
        public Transform GetChaoTransform(enChaoSlot slot)
        {
            GameObject obj = m_chaoTransform[ (int)slot ];
            if( obj != null )
            {
                return obj.transform;
            }

            return null;
        }

        /// <summary>
        /// slot must be 0 to 2. The flag is set by Load and by rocket dash start, and cleared by
        /// dash end and Destroy.
        /// </summary>
        public bool IsFront(int slot) { return m_isFront[slot]; }

        //ロードが終わったかどうか
        public bool IsLoaded { get { return m_loaded; } }
        #endregion

        #region 関数
        // Use this for initialization
        void Awake()
        {
            // Assigned in Awake rather than Start, so other objects' Start methods can already
            // reach Instance.
            instance = this;
        }

        void Start()
        {
            // メッセージを要求
            EventDispatch.RegisterInterest("OnGameReset", this);
            // Each name registered here has a matching private Event_ method below.
            EventDispatch.RegisterInterest("OnGameFinished", this);
            EventDispatch.RegisterInterest("OnLoadFadeOutEnd", this);
            EventDispatch.RegisterInterest("OnChaoDamaged", this);
            EventDispatch.RegisterInterest("OnChaoRevival", this);
            EventDispatch.RegisterInterest("OnRocketDashStart", this);
            EventDispatch.RegisterInterest("OnRocketDashEnd", this);
            EventDispatch.RegisterInterest("OnEggmanGetEmerald", this);

            // Hangs the manager under the parent transform, and then each slot's two holders under
            // the manager, so they all move with it.
            Instance.gameObject.transform.parent = m_parentTransform;

			for(int index = 0; index < m_chao.Length; index++){
                m_chaoTransform[index].transform.parent = Instance.gameObject.transform;
                m_chaoFrontTransform[index].transform.parent = Instance.gameObject.transform;

                // Both holders start hidden, and ChaoInstantiate activates only the one it uses.
                m_chaoTransform[index].SetActive(false);
                m_chaoFrontTransform[index].SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Deferred from Destroy so the unload runs on the frame after the characters are
            // released.
            if( m_isDestroy )
            {
                Resources.UnloadUnusedAssets();
                m_isDestroy = false;
            }

            // Until an object named World exists, the search repeats every frame. On the frame it
            // is found, the previous and current positions are equal, so no jump is applied.
            if(m_worldTransform == null){
                GameObject obj = GameObject.Find("World");
                if(obj != null){
                    m_worldTransform = obj.transform;

                    m_preWorldPos = m_worldTransform.localPosition;
                    m_worldPos = m_worldTransform.localPosition;
                }
            }else{
                m_preWorldPos = m_worldPos;
			    m_worldPos = m_worldTransform.localPosition;


				// Movement of World over this frame, as previous minus current.
				Vector3 difference = m_preWorldPos - m_worldPos;
				Matrix4x4 matrix = new Matrix4x4();
				// A pure rotation by the inverse of the parent's local rotation turns that
				// world-space delta into the parent's local axes. Depth (z) is then dropped, so
				// only x and y follow.
				matrix.SetTRS(Vector3.zero, Quaternion.Inverse(m_parentTransform.localRotation), new Vector3(1.0f, 1.0f, 1.0f));
				difference = matrix.MultiplyPoint3x4(difference);

				difference.z = 0;

			    Vector3 chaopos = transform.localPosition;
			
			    //チャオのポジションを補正
			    chaopos -= difference * Time.timeScale;

			    Vector3 distPosition = Vector3.zero - chaopos;
			    // Eases toward the origin. With m_chaoMoveTime 10, timeScale 1 and x = 2, the step
			    // is -0.2 and x becomes 1.8, then 1.62 on the next frame, and so on.
			    chaopos += (distPosition / m_chaoMoveTime * Time.timeScale);
			    gameObject.transform.localPosition = chaopos;
            }
        }

        //ローディング処理
		public void Load()
		{
            // Resets the loaded state and the pending count before any new request.
            m_loaded = false;
            m_loadCount = 0;

            for( int index=0;index<m_isSet.Length;index++)
            {
                m_isSet[ index ] = false;
            }

            // A slot flies in front when its character is the source of any of the three forward
            // power-ups. These checks only set flags to true, and clearing them is left to Destroy
            // and dash end.
            if(PowerUps.IsSource(PowerUps.Type.ForwardEnemy, PowerUps.Source.Chao0) ||
                PowerUps.IsSource(PowerUps.Type.ForwardMine, PowerUps.Source.Chao0) ||
                PowerUps.IsSource(PowerUps.Type.ForwardSpikes, PowerUps.Source.Chao0))
            {
                m_isFront[0] = true;
            }

            if (PowerUps.IsSource(PowerUps.Type.ForwardEnemy, PowerUps.Source.Chao1) ||
                PowerUps.IsSource(PowerUps.Type.ForwardMine, PowerUps.Source.Chao1) ||
                PowerUps.IsSource(PowerUps.Type.ForwardSpikes, PowerUps.Source.Chao1))
            {
                m_isFront[1] = true;
            }

            if (PowerUps.IsSource(PowerUps.Type.ForwardEnemy, PowerUps.Source.Chao2) ||
                PowerUps.IsSource(PowerUps.Type.ForwardMine, PowerUps.Source.Chao2) ||
                PowerUps.IsSource(PowerUps.Type.ForwardSpikes, PowerUps.Source.Chao2))
            {
                m_isFront[2] = true;
            }

            // The id is stored even when it is 0 or negative. Only a positive id counts as a
            // pending load and marks the slot as set.
            if ( (m_chaoID[0] = DataMediator.GetOwnChaoLeader3dId()) > 0 )
            {
                m_loadCount++;

                m_isSet[0] = true;
                // The returned key is kept so that ChaoInstantiate can later fetch the loaded
                // object and release the request.
                m_keyes[0] = DLCManager.Instance.Load(m_chaoID[0], OnLoadSeucces, OnLoadFailure);
            }

            if ( (m_chaoID[1] = DataMediator.GetOwnChaoSub3dId()) > 0 )
            {
                m_loadCount++;

                m_isSet[1] = true;
                m_keyes[1] = DLCManager.Instance.Load(m_chaoID[1], OnLoadSeucces, OnLoadFailure);
            }

            if ( (m_chaoID[2] = DataMediator.GetOwnChaoRental3dId()) > 0 )
            {
                m_loadCount++;

                m_isSet[2] = true;
                m_keyes[2] = DLCManager.Instance.Load(m_chaoID[2], OnLoadSeucces, OnLoadFailure);
            }
			
            // With no ids to load, no callback will arrive, so instantiation (of nothing) runs
            // here and sets m_loaded directly.
            if(m_loadCount == 0){
                ChaoInstantiate();
            }
		}

        //ロード終了時のインスタンスの生成
        private void ChaoInstantiate()
        {
            // Only slots marked in Load get a Chao. Other slots keep their holders as Start left
            // them.
            for (int index = 0; index < m_chao.Length; index++)
            {
                if (m_isSet[index])
                {
                    m_chao[index] = new Chao();
                    if (m_isFront[index])
                    {
                        // Front slot: the front holder is activated before Create attaches the
                        // loaded object to it, and the normal holder is hidden.
                        m_chaoFrontTransform[index].SetActive(true);

                        m_chao[index].Create(DLCManager.Instance.LoadGameObject(m_keyes[index]), m_chaoFrontTransform[index].transform);
                        // Starts in the Wait clip, for example "Front_Sub_Flying_5" for slot 1.
                        m_chaoFrontTransform[index].animation.Play(m_frontAnimationNames[index] + (int)enChaoAnimSlot.enAnim_Wait);
                        ChaoEffect effect = m_chaoFrontTransform[index].AddComponent<ChaoEffect>();

                        // The power-up source is derived from the slot index: slot 0 gives Chao0,
                        // and slot 2 gives Chao0 shifted two bits left.
                        effect.Initialize((PowerUps.Source)((int)PowerUps.Source.Chao0 << index));

                        m_chaoTransform[index].SetActive(false);
                    }
                    else
                    {
                        m_chaoTransform[index].SetActive(true);

                        m_chao[index].Create(DLCManager.Instance.LoadGameObject(m_keyes[index]), m_chaoTransform[index].transform);
                        // Plays the normal holder's default clip, not a named one.
                        m_chaoTransform[index].animation.Play();
                        ChaoEffect effect = m_chaoTransform[index].AddComponent<ChaoEffect>();
                        effect.Initialize((PowerUps.Source)((int)PowerUps.Source.Chao0 << index));
                        m_chaoFrontTransform[index].SetActive(false);
                    }
                }
            }

            for (int index = 0; index < m_chao.Length; index++)
            {
                // Runs for every slot key, including slots that were not set, after every set slot
                // has fetched its object.
                DLCManager.Instance.UnloadWithCancel(m_keyes[index]);
            }

			// Set last, so IsLoaded turns true only after every set character exists.
			m_loaded = true;
        }

        //ローディング成功時のコールバック
        public void OnLoadSeucces(AssetBundleResult result)
        {
            // Each success counts down. Instantiation runs once the count reaches zero, which is
            // after the last requested load succeeds.
            m_loadCount--;
            if(m_loadCount <= 0){
                ChaoInstantiate();
            }
        }

        //ローディング失敗時のコールバック
        public void OnLoadFailure(AssetBundleResult result)
        {

        }

        //シーンがゲームクリア
        private void Event_OnGameFinished()
        {
        }

        //シーンがゲームを最初からやり直す
        private void Event_OnGameReset()
        {
        }

        //ローディングのフェードインが終了時
        private void Event_OnLoadFadeOutEnd()
        {
            // Tears down this run's characters when the load fade-out ends.
            Destroy();
        }

        //キャラがダメージを受けた
        private void Event_OnChaoDamaged( PowerUps.Type ability, PowerUps.Source source )
        {
            // source is a bit set of slots. A slot reacts only if its bit is present and its
            // character is a source of the damaging ability.
            if ( PowerUps.Source.Chao0 == (source & PowerUps.Source.Chao0)  )
            {
                if (PowerUps.IsSource(ability, PowerUps.Source.Chao0))
                {
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Leader ].animation.Play(m_frontAnimationNames[(int)enChaoSlot.enSlot_Leader] + (int)enChaoAnimSlot.enAnim_Damage);
                    // After the Damage clip stops, the coroutine hides the front holder. Only the
                    // front holder plays damage.
                    StartCoroutine(FrontDamageAnimationCheck((int)enChaoSlot.enSlot_Leader));
                }
            }

            if ( PowerUps.Source.Chao1 == (source & PowerUps.Source.Chao1) )
            {
                if (PowerUps.IsSource(ability, PowerUps.Source.Chao1))
                {
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Sub ].animation.Play(m_frontAnimationNames[(int)enChaoSlot.enSlot_Sub] + (int)enChaoAnimSlot.enAnim_Damage);
                    StartCoroutine(FrontDamageAnimationCheck((int)enChaoSlot.enSlot_Sub));
                }
            }

            if ( PowerUps.Source.Chao2 == (source & PowerUps.Source.Chao2) )
            {
                if (PowerUps.IsSource(ability, PowerUps.Source.Chao2))
                {
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Rental ].animation.Play(m_frontAnimationNames[(int)enChaoSlot.enSlot_Rental] + (int)enChaoAnimSlot.enAnim_Damage);
                    StartCoroutine(FrontDamageAnimationCheck((int)enChaoSlot.enSlot_Rental));
                }
            }
        }
        
        //キャラが復活した
        private void Event_OnChaoRevival( PowerUps.Type ability, PowerUps.Source source )
        {
            if ( PowerUps.Source.Chao0 == (source & PowerUps.Source.Chao0)  )
            {
                if (PowerUps.IsSource(ability, PowerUps.Source.Chao0))
                {
                    // The holder was hidden at the end of the damage animation, so it is
                    // reactivated before playing Revive. The chain then runs Revive, Set and
                    // FrontWait through the check coroutines.
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Leader ].SetActive(true);
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Leader ].animation.Play(m_frontAnimationNames[(int)enChaoSlot.enSlot_Leader] + (int)enChaoAnimSlot.enAnim_Revive);
                    StartCoroutine(FrontReviveAnimationCheck((int)enChaoSlot.enSlot_Leader));
                }
            }

            if ( PowerUps.Source.Chao1 == (source & PowerUps.Source.Chao1) )
            {
                if (PowerUps.IsSource(ability, PowerUps.Source.Chao1))
                {
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Sub ].SetActive(true);
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Sub ].animation.Play(m_frontAnimationNames[(int)enChaoSlot.enSlot_Sub] + (int)enChaoAnimSlot.enAnim_Revive);
                    StartCoroutine(FrontReviveAnimationCheck((int)enChaoSlot.enSlot_Sub));
                }
            }

            if ( PowerUps.Source.Chao2 == (source & PowerUps.Source.Chao2) )
            {
                if (PowerUps.IsSource(ability, PowerUps.Source.Chao2))
                {
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Rental ].SetActive(true);
                    m_chaoFrontTransform[ (int)enChaoSlot.enSlot_Rental ].animation.Play(m_frontAnimationNames[(int)enChaoSlot.enSlot_Rental] + (int)enChaoAnimSlot.enAnim_Revive);
                    StartCoroutine(FrontReviveAnimationCheck((int)enChaoSlot.enSlot_Rental));
                }
            }
        }

        private void Event_OnEggmanGetEmerald()
        {
            // Only front slots react. Both holders play Set, and each one's coroutine moves on to
            // FrontWait after Set stops.
            for (int index = 0; index < (int)enChaoSlot.enChaoSlot_count; index++)
            {
                if( m_isFront[ index ] )
                {
                    if ( m_chaoFrontTransform[ index ] != null )
                    {
                        m_chaoFrontTransform[ index ].animation.Play( m_frontAnimationNames[ index ] + (int)enChaoAnimSlot.enAnim_Set );
                        StartCoroutine( FrontSetAnimationCheck( index ));
                    }

                    if ( m_chaoTransform[ index ] != null )
                    {
                        m_chaoTransform[index].animation.Play(m_animationNames[index] + (int)enChaoAnimSlot.enAnim_Set);
                        StartCoroutine(SetAnimationCheck(index));
                    }
                }
            }
        }

        /// <summary>
        /// Collects which slots provide a power-up matching the dash type flags. Several flags can
        /// match, and a slot flagged by any of them is moved forward once.
        /// </summary>
        private void Event_OnRocketDashStart(HeadstartMonitor.Type dashType)
        {
            bool isSub0 = false;
            bool isSub1 = false;
            bool isSub2 = false;
            if (HeadstartMonitor.Type.LastSpurt == (dashType & HeadstartMonitor.Type.LastSpurt))
            {
                if (PowerUps.IsSource(PowerUps.Type.LastSpurt, PowerUps.Source.Chao0))
                {
                    isSub0 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.LastSpurt, PowerUps.Source.Chao1))
                {
                    isSub1 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.LastSpurt, PowerUps.Source.Chao2))
                {
                    isSub2 = true;
                }
            }

            if (HeadstartMonitor.Type.EvenDash == (dashType & HeadstartMonitor.Type.EvenDash))
            {
                if (PowerUps.IsSource(PowerUps.Type.RocketStartEven, PowerUps.Source.Chao0))
                {
                    isSub0 = true;
                }
                if (PowerUps.IsSource(PowerUps.Type.RocketStartEven, PowerUps.Source.Chao1))
                {
                    isSub1 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.RocketStartEven, PowerUps.Source.Chao2))
                {
                    isSub2 = true;
                }
            }

            if (HeadstartMonitor.Type.EvenDash == (dashType & HeadstartMonitor.Type.EvenDash))
            {
                if (PowerUps.IsSource(PowerUps.Type.RocketStartUneven, PowerUps.Source.Chao0))
                {
                    isSub0 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.RocketStartUneven, PowerUps.Source.Chao1))
                {
                    isSub1 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.RocketStartUneven, PowerUps.Source.Chao2))
                {
                    isSub2 = true;
                }
            }

            if (HeadstartMonitor.Type.StartDash == (dashType & HeadstartMonitor.Type.StartDash))
            {
                if (PowerUps.IsSource(PowerUps.Type.HeadStart, PowerUps.Source.Chao0))
                {
                    isSub0 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.HeadStart, PowerUps.Source.Chao1))
                {
                    isSub1 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.HeadStart, PowerUps.Source.Chao2))
                {
                    isSub2 = true;
                }
            }
            
            // If Eggman.Instance.IsAnim is true, the slot goes straight to Wait. Otherwise it
            // plays Set and then FrontWait after Set stops.
            if (isSub0)
            {
                m_isFront[0] = true;
                if( Eggman.Instance.IsAnim )
                {
                    m_chaoTransform[0].animation.Play(m_animationNames[0] + (int)enChaoAnimSlot.enAnim_Wait);
                }
                else
                {
                   m_chaoTransform[0].animation.Play(m_animationNames[0] + (int)enChaoAnimSlot.enAnim_Set);
                    StartCoroutine(SetAnimationCheck(0));
                }
            }

            if (isSub1)
            {
                m_isFront[1] = true;
                if( Eggman.Instance.IsAnim )
                {
                    m_chaoTransform[1].animation.Play(m_animationNames[1] + (int)enChaoAnimSlot.enAnim_Wait);
                }
                else
                {
                    m_chaoTransform[1].animation.Play(m_animationNames[1] + (int)enChaoAnimSlot.enAnim_Set);
                    StartCoroutine(SetAnimationCheck(1));
                }
            }

            if (isSub2)
            {
                m_isFront[2] = true;
                if( Eggman.Instance.IsAnim )
                {
                    m_chaoTransform[2].animation.Play(m_animationNames[2] + (int)enChaoAnimSlot.enAnim_Wait);
                }
                else
                {
                    m_chaoTransform[2].animation.Play(m_animationNames[2] + (int)enChaoAnimSlot.enAnim_Set);
                    StartCoroutine(SetAnimationCheck(2));
                }
            }
        }

        /// <summary>
        /// Uses the same matching as dash start to find the slots to send back.
        /// </summary>
        private void Event_OnRocketDashEnd(HeadstartMonitor.Type dashType)
        {
            bool isSub0 = false;
            bool isSub1 = false;
            bool isSub2 = false;
            if (HeadstartMonitor.Type.LastSpurt == (dashType & HeadstartMonitor.Type.LastSpurt))
            {
                if (PowerUps.IsSource(PowerUps.Type.LastSpurt, PowerUps.Source.Chao0))
                {
                    isSub0 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.LastSpurt, PowerUps.Source.Chao1))
                {
                    isSub1 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.LastSpurt, PowerUps.Source.Chao2))
                {
                    isSub2 = true;
                }
            }

            if (HeadstartMonitor.Type.EvenDash == (dashType & HeadstartMonitor.Type.EvenDash))
            {
                if (PowerUps.IsSource(PowerUps.Type.RocketStartEven, PowerUps.Source.Chao0))
                {
                    isSub0 = true;
                }
                if (PowerUps.IsSource(PowerUps.Type.RocketStartEven, PowerUps.Source.Chao1))
                {
                    isSub1 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.RocketStartEven, PowerUps.Source.Chao2))
                {
                    isSub2 = true;
                }
            }

            if (HeadstartMonitor.Type.EvenDash == (dashType & HeadstartMonitor.Type.EvenDash))
            {
                if (PowerUps.IsSource(PowerUps.Type.RocketStartUneven, PowerUps.Source.Chao0))
                {
                    isSub0 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.RocketStartUneven, PowerUps.Source.Chao1))
                {
                    isSub1 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.RocketStartUneven, PowerUps.Source.Chao2))
                {
                    isSub2 = true;
                }
            }

            if (HeadstartMonitor.Type.StartDash == (dashType & HeadstartMonitor.Type.StartDash))
            {
                if (PowerUps.IsSource(PowerUps.Type.HeadStart, PowerUps.Source.Chao0))
                {
                    isSub0 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.HeadStart, PowerUps.Source.Chao1))
                {
                    isSub1 = true;
                }

                if (PowerUps.IsSource(PowerUps.Type.HeadStart, PowerUps.Source.Chao2))
                {
                    isSub2 = true;
                }
            }
            
           	// Clears the front flag and plays Return, then Wait once Return stops.
           	if(isSub0)
            {
                m_isFront[0] = false;
                m_chaoTransform[0].animation.Play(m_animationNames[0] + (int)enChaoAnimSlot.enAnim_Return );
                StartCoroutine(ReturnAnimationCheck(0));
            }

            if (isSub1)
            {
                m_isFront[1] = false;
                m_chaoTransform[1].animation.Play(m_animationNames[1] + (int)enChaoAnimSlot.enAnim_Return);
                StartCoroutine(ReturnAnimationCheck(1));
            }

            if (isSub2)
            {
                m_isFront[2] = false;
                m_chaoTransform[2].animation.Play(m_animationNames[2] + (int)enChaoAnimSlot.enAnim_Return);
                StartCoroutine(ReturnAnimationCheck(2));
            }
        }

        /// <summary>
        /// Final step of the front Set chain, which loops into FrontWait.
        /// </summary>
        private void OnFrontSetAnimationEnd(int chaoSlot)
        {
            m_chaoFrontTransform[ chaoSlot ].animation.Play(m_frontAnimationNames[chaoSlot] + (int)enChaoAnimSlot.enAnim_FrontWait);
        }

        /// <summary>
        /// Polls once per frame until the front holder's animation stops. Because StartCoroutine
        /// runs up to the first yield immediately, a holder that is not playing finishes at once.
        /// </summary>
        public IEnumerator FrontSetAnimationCheck(int chaoSlot)
        {
            while (m_chaoFrontTransform[chaoSlot].animation.isPlaying)
            {
                yield return null;
            }
            
            OnFrontSetAnimationEnd(chaoSlot);
        }

        private void OnFrontWaitAnimationEnd(int chaoSlot)
        {
        }
       
        //ひびが入るまでのアニメーション関係
        public void OnFrontDamageAnimationEnd(int chaoSlot)
        {
            // Hides the front holder when the damage animation ends, and revival shows it again.
            m_chaoFrontTransform[chaoSlot].SetActive(false);
        }

        public IEnumerator FrontDamageAnimationCheck(int chaoSlot)
        {
            while (m_chaoFrontTransform[chaoSlot].animation.isPlaying)
            {
                yield return null;
            }

            OnFrontDamageAnimationEnd(chaoSlot);
        }
        
        //ひびが入った後のアニメーション関係
        public void OnFrontReviveAnimationEnd(int chaoSlot)
        {
            // After Revive, plays Set and then FrontWait through FrontSetAnimationCheck.
            m_chaoFrontTransform[chaoSlot].animation.Play(m_frontAnimationNames[chaoSlot] + (int)enChaoAnimSlot.enAnim_Set);
            StartCoroutine(FrontSetAnimationCheck(chaoSlot));
        }

        public IEnumerator FrontReviveAnimationCheck(int chaoSlot)
        {
            while (m_chaoFrontTransform[chaoSlot].animation.isPlaying)
            {
                yield return null;
            }

            OnFrontReviveAnimationEnd(chaoSlot);
        }

        private void OnSetAnimationEnd(int chaoSlot)
        {
            // Normal holder's Set is followed by its FrontWait clip, for example
            // "Leader_Flying_1".
            m_chaoTransform[chaoSlot].animation.Play(m_animationNames[chaoSlot] + (int)enChaoAnimSlot.enAnim_FrontWait);
        }

        /// <summary>
        /// Same polling as the front checks, but on the normal holder.
        /// </summary>
        public IEnumerator SetAnimationCheck(int chaoSlot)
        {
            while (m_chaoTransform[chaoSlot].animation.isPlaying)
            {
                yield return null;
            }

            OnSetAnimationEnd(chaoSlot);
        }

        private void OnReturnAnimationEnd(int chaoSlot)
        {
            // Normal holder returns to its Wait clip after Return.
            m_chaoTransform[chaoSlot].animation.Play(m_animationNames[chaoSlot] + (int)enChaoAnimSlot.enAnim_Wait);
        }

        public IEnumerator ReturnAnimationCheck(int chaoSlot)
        {
            while (m_chaoTransform[chaoSlot].animation.isPlaying)
            {
                yield return null;
            }

            OnReturnAnimationEnd(chaoSlot);
        }

		private void Destroy()
		{
            // Destroys each created Chao and clears its set and front flags, so the next Load
            // starts from empty slots.
            for(int index=0;index<m_chao.Length;index++)
            {
			  if(m_chao[index] != null)
                {
                    m_chao[index].Destroy();
                    m_isSet[index] = false;
                    m_chao[index] = null;
                    m_isFront[index] = false;
                }
            }
            // Asset unloading is left to the next Update.
            m_isDestroy = true;

            for (int index = 0; index < m_chao.Length; index++)
            {
                // Effectの終了
                ChaoEffect effect = m_chaoTransform[index].GetComponent<ChaoEffect>();
                if (effect)
                {
                    effect.Finalize();
                }

                effect = m_chaoFrontTransform[index].GetComponent<ChaoEffect>();
                if (effect)
                {
                    effect.Finalize();
                }

                m_chaoTransform[index].SetActive(false);
                m_chaoFrontTransform[index].SetActive(false);
            }
        }
        #endregion
    }
}
