/*
 * Adds cross sprites positioned by digit count. After the base redraw, it counts the visible digit
 * sprites and enables only the cross whose index is that count minus one.
 */
using UnityEngine;

public class NumImageWithCross : NumImage
{
	[SerializeField]
	private UISprite[] m_spriteCross = null;

	protected override void UpdateDisplay()
	{
		base.UpdateDisplay();

		if (m_spriteImage != null)
		{
			// 数値部分の表示されている桁数を調べる
			int visibleNum = 0;
			for (int i = 0; i < m_spriteImage.Length; ++i)
			{
				UISprite image = m_spriteImage[i];
				if (null != image && image.enabled)
				{
					++visibleNum;
				}
			}
			
			if (0 < visibleNum)
			{
				--visibleNum;
			}
			
			// 桁数に合わせて×の表示状態を書き換える
			if (m_spriteCross != null)
			{
				for (int i = 0; i < m_spriteCross.Length; ++i)
				{
					UISprite cross = m_spriteCross[i];
					if (null != cross)
					{
						// Example: 250 shows three digits, so only cross 2 is enabled; enabled
						// here is NumImage's flag, so every cross is hidden while the number is
						// hidden.
						cross.enabled = (enabled && visibleNum == i);
					}
				}
			}
		}
	}
}
