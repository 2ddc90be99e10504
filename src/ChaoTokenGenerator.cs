/*
 * Decides when a chao token may appear during a run. Spring-start events count sections, grouped
 * into blocks of m_blockMax sections, and one randomly chosen target section per block may hold a
 * spawn. A spawn also needs a token id from the server and enough distance travelled for that
 * token's type. No spawn is allowed once a token has been collected this run. Game reset, suspend
 * and finish events clear the state, the loaded game data sets the block size, and the server
 * start-act reply sets the token id and the distance.
 */
using UnityEngine;

public class ChaoTokenGenerator : MonoBehaviour
{
    /// <summary>
    /// Set once a token is collected and cleared only by Reset, so at most one token is collected
    /// per run.
    /// </summary>
    private bool m_collectedThisRun = false;
    /// <summary>
    /// Blocks further spawns until the next block begins. Other code sets it through IsSpawned.
    /// </summary>
    private bool m_spawnedThisBlock = false;
   
    private int m_currentSection;
    /// <summary>
    /// The section within the current block where a spawn is allowed, from 0 to m_blockMax - 1.
    /// </summary>
    private int m_targetSection;
    private int m_blockMax = 1;
    private System.Random m_rand;
    private int m_nextSpawn = 0;
    /// <summary>
    /// The minimum cumulative distance before a spawn. It depends on the token type given by the
    /// server.
    /// </summary>
    private float m_spawnDistance = 0f;
    private int m_collectedId = 0;
    
    // シングルトン設定
    static private ChaoTokenGenerator m_instance = null;
	/// <summary>
	/// Static shortcut to the singleton's per-block spawn flag. The flag is cleared when a block
	/// rolls over and by Reset.
	/// </summary>
	static public bool IsSpawned
	{
		get{ return Instance.m_spawnedThisBlock;}
		set{ Instance.m_spawnedThisBlock=value;}
	}
    static public ChaoTokenGenerator Instance{ get { return m_instance;} }
    /// <summary>
    /// 0 means the server has not assigned a token, and CanSpawn refuses in that case.
    /// </summary>
    public int TokenID{ get { return m_nextSpawn;} }
    public int CollectedTokenID{ get { return m_collectedId;} }
    /// <summary>
    /// The singleton is set here in the constructor and again in Start.
    /// </summary>
    public ChaoTokenGenerator () { m_instance=this;}
    
    // Use this for initialization
    void Start ()
    {
    	// Each event name has a matching Event_ method below.
    	EventDispatch.RegisterInterest("OnSpringStart", this);
		// 初期化系イベント
    	EventDispatch.RegisterInterest("OnGameReset", this);
    	EventDispatch.RegisterInterest("OnGameFinished", this);
    	EventDispatch.RegisterInterest("OnGameSuspended", this);
    	EventDispatch.RegisterInterest("OnFinishedLoadingRequiredData", this);
    	EventDispatch.RegisterInterest("ServerStartAct_Succeeded", this);
    	
        m_instance=this;
        // Start also clears the state, so the generator begins in the same state as after a game
        // reset.
        Reset();
    }
    
	public bool SpawnLottery()
	{
		if(!CanSpawn()){
		   return false;
		}
		// Only after every CanSpawn condition passes does the random draw run.
		return Belletra.Utility.Lootery(30);
	}
	
	public bool CanSpawn()
	{
		// Cheap flag checks come first, so none of the later checks, including the state change
		// below, run once spawning is already ruled out.
		if(m_spawnedThisBlock||m_collectedThisRun||m_nextSpawn==0){
			return false;
		}
		if(ScoreTracker.PastCheckPoint==0&&m_targetSection==0){
			// This change lasts until the next block roll or Reset. For example, with m_blockMax 3
			// and target 0, the target becomes 1, so no spawn can happen before the first spring
			// start.
			m_targetSection++; // 初回アクト開始時にスポーンを確定させない
			return false;
		}
		if(m_currentSection!=m_targetSection){
			return false;
		}
		// The distance must reach the threshold set for this token type in
		// Event_ServerStartAct_Succeeded.
		if(SonicSplineTracker.Tracker.CumulativeDistanceTravelled<m_spawnDistance){
			return false;
		}
		return true;
	}
    
    public void TokenCollected()
    {
		m_collectedThisRun = true;
		// Records which token id was collected. ServerStartAct clears it again.
		m_collectedId = m_nextSpawn;
    }
    
    private void Reset()
    {
        m_currentSection=0;
        m_rand = new System.Random();
        // Next(m_blockMax) returns a value from 0 to m_blockMax - 1. With the initial m_blockMax
        // of 1, that is always 0.
        m_targetSection=m_rand.Next(m_blockMax);
        m_spawnedThisBlock=false;
        m_collectedThisRun = false;
        // Clearing the token id means nothing can spawn until the server supplies one.
        m_nextSpawn = 0;
    }
    
    void Event_OnSpringStart(SpringTV.Type springType)
    {
        // Sections count spring starts. With m_blockMax 3, sections run 0, 1, 2 and then wrap to
        // 0, which also picks a new target and allows another spawn.
        m_currentSection++;
        if(m_currentSection>=m_blockMax)
        {
            m_currentSection = 0;
            m_targetSection=m_rand.Next(m_blockMax);
            m_spawnedThisBlock=false;
        }
    }
    
    void Event_OnFinishedLoadingRequiredData(bool isCompleted, 
    	MenuLoadRequiredData.emTarget target, int count, bool isForce, bool isBackground)
    {
    	Belletra.DbGameInfo dbGameInfo= Belletra.DbManager.Instance.GetDbCtrGame().GetDbGameInfo();
    	// The block size comes from the game data, cast to int. It takes effect at the next random
    	// roll.
    	m_blockMax=(int)dbGameInfo.ChaoTokenFrequency;
    }
    
    void Event_ServerStartAct_Succeeded(ServerPlayerState playerState, ServerMileageBonus mileageBonus, int skillTokenId)
	{
		// The token id chooses which distance threshold applies below.
		m_nextSpawn=skillTokenId;
		// チョコ配置間隔確定
		Belletra.DbGameInfo dbGameInfo= Belletra.DbManager.Instance.GetDbCtrGame().GetDbGameInfo();
        // An id that matches none of the four types leaves m_spawnDistance at its previous value.
        if(m_nextSpawn==Belletra.Constants.ChaoToken.GetID(Belletra.Constants.ChaoToken.TYPE.PLATINUM))
        {
			m_spawnDistance=dbGameInfo.ChaoTokenDistancePlatinum;
		}else if(m_nextSpawn==Belletra.Constants.ChaoToken.GetID(Belletra.Constants.ChaoToken.TYPE.GOLD))
        {
			m_spawnDistance=dbGameInfo.ChaoTokenDistanceGold;
		}else if(m_nextSpawn==Belletra.Constants.ChaoToken.GetID(Belletra.Constants.ChaoToken.TYPE.SILVER))
        {
			m_spawnDistance=dbGameInfo.ChaoTokenDistanceSilver;
		}else if(m_nextSpawn==Belletra.Constants.ChaoToken.GetID(Belletra.Constants.ChaoToken.TYPE.COPPER))
        {
			m_spawnDistance=dbGameInfo.ChaoTokenDistanceCopper;
		}
		// Each new act clears the record of the collected token.
		m_collectedId=0;
	}
    
    /// <summary>
    /// All three events lead to the same full Reset.
    /// </summary>
    void Event_OnGameReset(){ Reset(); }
    void Event_OnGameSuspended(){ Reset(); }
    void Event_OnGameFinished(){ Reset(); }
}
