/*
 * Destroys enemies, mines and spikes in the player's current lane on trigger contact while the
 * matching forward power-up is active, and spends one charge per hit unless the player is dashing
 * or headstarting. Each kind has its own recovery timer. When that timer runs out, Update restores
 * the power-up's count to the value captured on enable, and raises a revival event if the power-up
 * had gone inactive. Tracker must be assigned before any contact or Update, since both dereference
 * it.
 */
using UnityEngine;

public class ForwardCollision : MonoBehaviour {

    private enum Type {
        Enemy   = 0,
        Mine    = 1,
        Spikes  = 2,
        NUM
    }

	/// <summary>
	/// Matches the three enum entries before NUM; both arrays below are indexed by (int)Type.
	/// </summary>
	private const int TYPE_COUNT = 3;
    private Vector3 m_localPos;
    /// <summary>
    /// Charge count per kind, read from PowerUps on enable and written back when that kind's
    /// recovery timer expires.
    /// </summary>
    private float[] m_resetCount = new float[TYPE_COUNT];
    /// <summary>
    /// Seconds left until a kind recovers; zero or negative means no recovery is pending.
    /// </summary>
    private float[] m_timer      = new float[TYPE_COUNT];

	public SonicSplineTracker Tracker { private get; set; }

	void Awake()
	{
		// The authored local offset is saved once so OnEnable can put the collider back in front
		// of the player each time it is enabled.
		m_localPos = transform.localPosition;
	}

	void OnEnable()
	{
        transform.localPosition = m_localPos;
        // If PowerUps is not ready, the counts from the previous enable are kept; on the first
        // enable they are still 0.
        if(PowerUps.IsReady){
            m_resetCount[(int)Type.Enemy]  = PowerUps.GetParameterView(PowerUps.Type.ForwardEnemy);
            m_resetCount[(int)Type.Mine]   = PowerUps.GetParameterView(PowerUps.Type.ForwardMine);
            m_resetCount[(int)Type.Spikes] = PowerUps.GetParameterView(PowerUps.Type.ForwardSpikes);
        }
	}

    public void OnTriggerEnter(Collider other)
	{
        //Hazard or Enemy でなければスルー
        if (!(other.gameObject.layer == 14) || !Tracker.CurrentSpline) {
            return;
        }

        // 判定対象の種類
        Track track = Tracker.Track;
        Track.Lane lane = track.GetLaneOfSpline( Tracker.CurrentSpline );
        // The Middle default is overwritten in every branch that can use it.
        Track.Lane attackLane = Track.Lane.Middle;

        Hazard entry = other.GetComponent <Hazard>();
        // The three checks are independent. An enemy reports its own lane, while mines and spikes
        // get their lane from their spline. A hit in a different lane destroys nothing and costs
        // no charge.
        if(PowerUps.IsActive( PowerUps.Type.ForwardEnemy ) && entry is Enemy) {
            var _entry = entry as Enemy;
            attackLane = _entry.getLane();
            if(lane == attackLane) {
                UpdateBarrier( Type.Enemy, PowerUps.Type.ForwardEnemy );
                Tracker.OnTriggerEnterEnemyDeath(entry);
            }
        }
        if(PowerUps.IsActive( PowerUps.Type.ForwardMine ) && entry is ObstacleMine) {
            var _entry = entry as ObstacleMine;
            attackLane = track.GetLaneOfSpline( _entry.getSpline() );
            if(lane == attackLane) {
                UpdateBarrier( Type.Mine, PowerUps.Type.ForwardMine );
                Tracker.OnTriggerEnterEnemyDeath(entry);
            }
        }
        if(PowerUps.IsActive( PowerUps.Type.ForwardSpikes ) && entry is ObstacleSpikes) {
            var _entry = entry as ObstacleSpikes;
            attackLane = track.GetLaneOfSpline( _entry.getSpline() );
            if(lane == attackLane) {
                UpdateBarrier( Type.Spikes, PowerUps.Type.ForwardSpikes );
                Tracker.OnTriggerEnterEnemyDeath(entry);
            }
        }
	}

    private void UpdateBarrier(Type type, PowerUps.Type powerUpType)
    {
        // While dashing or headstarting the target is still destroyed, but no charge is spent and
        // no events are raised.
        bool dashing = DashMonitor.instance().isDashing() || HeadstartMonitor.instance().isHeadstarting();
        if(!dashing)
        {
            EventDispatch.GenerateEvent("OnChaoBarrier", new object[] { powerUpType, PowerUps.GetSource(powerUpType) } );
            if (!PowerUps.IsInfinity(powerUpType)) {
                // Example: a count of 2 drops to 1 and the timer restarts at the recovery time.
                // The next hit drops it to 0, raises OnChaoDamaged and restarts the timer again.
                int count = PowerUps.UpdateCount(powerUpType, -1);
                m_timer[(int)type] = Belletra.DbManager.Instance.GetDbCtrGame().GetDbGameInfo().ForwardAttackRecoveryTime;
                if(count == 0) {
                    EventDispatch.GenerateEvent("OnChaoDamaged", new object[]{ powerUpType, PowerUps.GetSource(powerUpType) });
                }
            }
        }
    }

    void Update()
    {
        // Recovery timers freeze while the player is spring jumping.
        if (Tracker.IsSpringJumping) {
			return;
		}

        for(int i=0; i < TYPE_COUNT; ++i) {
            if(m_timer[i] > 0) {
                m_timer[i] -= Time.deltaTime;
                // The restore runs only on the frame the timer drops below zero; after that the
                // timer stays negative, so the check above skips it until a new hit sets it again.
                if(m_timer[i] < 0f) {
                    PowerUps.Type type = PowerUps.Type.ForwardEnemy;
                    if(i == (int)Type.Enemy) {
                        type = PowerUps.Type.ForwardEnemy;
                    }
                    else if(i == (int)Type.Mine) {
                        type = PowerUps.Type.ForwardMine;
                    }
                    else if(i == (int)Type.Spikes) {
                        type = PowerUps.Type.ForwardSpikes;
                    }
                    // The revival event is raised only if the power-up is inactive by now; the
                    // count is restored in either case.
                    if(!PowerUps.IsActive( type )) {
                        EventDispatch.GenerateEvent("OnChaoRevival", new object[] { type, PowerUps.GetSource(type) } );
                    }
                    PowerUps.SetParameter( type , m_resetCount[i] );
                }
            }
        }
    }
}
