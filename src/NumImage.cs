/*
 * Draws an integer as a row of digit sprites, with optional commas and attached sprites. Setting
 * Num, enabled or ZeroVisible redraws at once. UpdateDisplay walks the sprites from the ones digit
 * upward, taking num % 10 and then dividing by 10. The sprite name comes from the format string
 * with the digit as its argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumImage : MonoBehaviour
{
	[SerializeField]
	protected UISprite[] m_spriteImage      = null; // 描画用スプライト

	[SerializeField]
	protected UISprite[] m_commaImage       = null; // カンマ用スプライト
	
	[SerializeField]
	private List<UISprite> m_attachImage    = new List<UISprite>(); // アタッチするスプライト
	
	[SerializeField]
	private string m_spriteNameFormat = string.Empty; // スプライト用フォーマット

	[SerializeField]
	private bool   m_zeroVisible    = false; // ゼロ判定

	private int    m_num    = 0;     // 数値
	private bool   m_enable = false; // 表示フラグ

	/// <summary>
	/// 数値設定
	/// </summary>
	public int Num
	{
		get { return m_num; }
		set
		{
			m_num = value;
			UpdateDisplay();
		}
	}
	
	/// <summary>
	/// 表示制御
	/// </summary>
	public new bool enabled
	{
		// Hides MonoBehaviour.enabled; this flag only controls the sprites, and the component
		// itself stays active.
		get {  return m_enable; }
		set
		{
			m_enable = value;
			UpdateDisplay();
		}
	}

	/// <summary>
	/// ゼロ表示制御
	/// </summary>
	public bool ZeroVisible
	{
		get { return m_zeroVisible;  }
		set
		{
			m_zeroVisible = value;
			UpdateDisplay();
		}
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	protected virtual void UpdateDisplay()
	{
		if (m_spriteImage != null)
		{
			int num = m_num;
			for (int i = 0; i < m_spriteImage.Length; ++i)
			{
				UISprite image = m_spriteImage[i];
				if (image != null)
				{
					// スプライトの画像変更の指定をしておく
					int digit = num % 10;
					// A negative number gives negative remainders, which fail this range check and
					// leave those sprites as they were.
					if (0 <= digit && digit < 10)
					{
						// Leading zeros are hidden unless ZeroVisible is set, but the ones digit
						// always shows. Example: 42 on four sprites shows 2 and 4 and hides the
						// upper two; 0 shows a single 0.
						bool visible = (m_zeroVisible || num > 0 || i == 0);

						image.gameObject.SetActive(m_enable && visible);
						image.enabled		= (m_enable && visible);
						string spriteName	= string.Format(m_spriteNameFormat, digit);

						image.spriteName = spriteName;

						if (m_commaImage != null && m_commaImage.Length > i && m_commaImage[i] != null)
						{
							UISprite comma = m_commaImage[i];
							// Each comma follows the visibility of the digit at the same index.
							comma.gameObject.SetActive(m_enable && visible);
							comma.enabled	= (m_enable && visible);
						}
					}
				}

				num /= 10;
			}
		}

		foreach (UISprite image in m_attachImage)
		{
			if (image != null)
			{
				image.gameObject.SetActive(m_enable);
				image.enabled = m_enable;
			}
		}
	}


	void Start()
	{
		// Reapplies the serialized state so the sprites match it from the first frame.
		enabled = m_enable;
	}
}
