/*
 * A spawnable token that the player collects. It stays hidden and idle until placed, then becomes
 * visible and waits. While a magnet effect is active and the player is within range, it moves
 * toward the player until it is collected. On collection it stops its particles, plays the
 * collection effect and sound, reports to ChaoTokenGenerator, and hides itself again. The
 * subclasses only supply the type index used for the collection particles.
 */
using UnityEngine;

public class ChaoToken : SpawnableObject
{
	enum State
	{
		init,
		wait,
		magnet,
		move,
	};
	Transform m_sonicPos;
	Transform m_myPos;
	Vector3 m_move;
	float m_magnetSecond;
	private State m_state;
	[SerializeField]
	private AudioClip m_audio;
	
	/// <summary>
	/// The base class returns 0. Each subclass returns its own token type.
	/// </summary>
	virtual protected int GetTypeIndex() { return 0; }
	
    private void Start()
    {
    }

    /// <summary>
    /// Must run before Update does anything, because it caches the two transforms that Update
    /// reads.
    /// </summary>
    public override void Place(SpawnableObject.OnEvent onDestroy, Track track, Spline spline)
    {
		m_myPos =transform;
        GameObject sonic=GameObject.FindGameObjectWithTag("TopLevelSonic");
		m_sonicPos = sonic.transform;
		m_state = State.init;
		m_magnetSecond = 0f;
        base.Place(onDestroy, track, spline);
        // The lift is applied after base.Place, so it is one unit above the placed position along
        // the token's own up axis.
        transform.position +=1f * transform.up;
		Activate();
    }
    
    /// <summary>
    /// Collection stops and clears the particles, plays the collection effect for this type,
    /// notifies the generator, plays the sound, and finally disables the token.
    /// </summary>
    public void notifyCollection()
    {
		// パーティクルをとめる
        ParticleSystem ps = this.GetComponentInChildren<ParticleSystem>();
        if(ps != null){
            ps.Stop();
            ps.Clear();
        }

        SonicRenderManager.instance.playTokenCollectedParticles(GetTypeIndex());
        ChaoTokenGenerator.Instance.TokenCollected();
		
	    // SE再生
        Audio.PlayClip(m_audio, false);

		// 非アクティブにする
		Deactivate();
    }
    
	private void Activate()
	{
		foreach (Renderer r in transform.GetComponentsInChildren(typeof(Renderer), false))
            r.enabled = true;
		foreach (Collider c in this.GetComponentsInChildren<Collider>())
            c.enabled = true;
		m_state = State.wait;
	}
	/// <summary>
	/// Returning to init makes Update return early, so a collected token stops moving.
	/// </summary>
	private void Deactivate()
	{
		foreach (Renderer r in transform.GetComponentsInChildren(typeof(Renderer), false))
            r.enabled = false;
		foreach (Collider c in this.GetComponentsInChildren<Collider>())
            c.enabled = false;
		m_state = State.init;
	}
    
#region MogeController
    void Update()
    {
		// A token that has not been placed, or has already been collected, does nothing.
		if(m_state==State.init){
			return;
		}
		bool magnet=MagnetMonitor.instance().isMagnetised();
		// A waiting token only reacts while the magnet is active.
		if(m_state==State.wait&&!magnet){
			return;
		}
		
		Vector3 sonicPos=m_sonicPos.position;
		// The token aims half a unit above the player's position.
		sonicPos.y+=0.5f;
		Vector3 myPos=m_myPos.position;
		Vector3 d = sonicPos - myPos;
		
		float sqrdis=d.sqrMagnitude;
		if(m_state!=State.move){
			// Squared distances avoid a square root: 20f*20f means a radius of 20 units.
			if(sqrdis<=20f*20f){
				m_magnetSecond=0f;
				m_state=State.move;
			}
		}else{
			m_magnetSecond+=Time.deltaTime;
			float coef=1f;
			// Within 5 units coef stays 1, so the token is collected at once. Farther away, coef
			// grows with time: at speed 0.05 it reaches 1 after 12 seconds, and at speed 1 after
			// 0.6 seconds.
			if(sqrdis>5f*5f){
				float speed=0.05f;
				if(DashMonitor.instance().isDashing()||HeadstartMonitor.instance().isHeadstarting()){
					speed=1f;
				}
				coef=m_magnetSecond*(1f/0.6f)*speed;
			}
			// Once coef reaches 1, the token is collected and snaps exactly onto the target point.
			if(coef>=1f){
				notifyCollection();
				coef=1f;
			}
			// Lerp starts each frame from the current position, so the movement builds on itself
			// from frame to frame.
			m_myPos.position = Vector3.Lerp(myPos, sonicPos, coef);
		}
	}
#endregion

}

public class ChaoTokenBronze : ChaoToken
{
	/// <summary>
	/// Each subclass differs only in the type constant it returns.
	/// </summary>
	protected override int GetTypeIndex(){return Belletra.Constants.ChaoToken.TYPE.COPPER;}
}
public class ChaoTokenGold : ChaoToken
{
	protected override int GetTypeIndex(){return Belletra.Constants.ChaoToken.TYPE.GOLD;}
}
public class ChaoTokenPlatinum : ChaoToken
{
	protected override int GetTypeIndex(){return Belletra.Constants.ChaoToken.TYPE.PLATINUM;}
}
public class ChaoTokenSilver : ChaoToken
{
	protected override int GetTypeIndex(){return Belletra.Constants.ChaoToken.TYPE.SILVER;}
}
