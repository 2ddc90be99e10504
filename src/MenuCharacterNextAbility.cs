using UnityEngine;

public class MenuCharacterNextAbility : MonoBehaviour
{
	[SerializeField]
	private UILabel m_detailText;
	
	[SerializeField]
	private UILabel m_levelText;

	[SerializeField]
	private UISprite m_progressGauge;

	private float m_maxGauge;
	private int m_level;
	private int m_progress;

	// ========================================
	// private functions

	void Awake()
    {
        // The gauge's starting X scale is taken as 100%, so it must be at full width in the scene.
        // Read on waking, before the window's Start sets a progress.
        m_maxGauge = m_progressGauge.transform.localScale.x;
    }

	// ========================================
	// public functions

	/// <summary>
	/// 説明文取得・設定
	/// </summary>
	public string Detail
	{
		get
		{
			return m_detailText.text;
		}
		set
		{
			if (null != m_detailText)
			{
				m_detailText.text = value;
			}
		}
	}
	
	/// <summary>
	/// 次のレベル取得・設定
	/// </summary>
	public int Level
	{
		get 
		{
			return m_level;
		}
		set 
		{
			m_level = value;
			if (null != m_levelText)
			{
				if( 0 < m_level )
				{
					m_levelText.text = "Lv." + m_level.ToString();
				}
				else
				{
					m_levelText.text = string.Empty;
				}
			}
		}
	}
	
	/// <summary>
	/// 達成度取得・設定
	/// </summary>
	public int Progress
	{
		get 
		{
			return m_progress;
		}
		set 
		{
			m_progress = value;
			// Progress is clamped to 0–100. For example, with a max of 2.0, a value of 40 gives a
			// width of 0.8.
			if (100 < m_progress) {
                m_progress = 100;
			}
			if (0 > m_progress) {
                m_progress = 0;
			}
			if (null != m_progressGauge)
			{
				Vector3 localScale = m_progressGauge.transform.localScale;
                localScale.x = m_maxGauge * ((float)m_progress / 100.0f);
				// At zero width the sprite is turned off instead of being drawn with no width.
				m_progressGauge.enabled = (0 < localScale.x);
				m_progressGauge.transform.localScale = localScale;
			}
		}
	}
}
