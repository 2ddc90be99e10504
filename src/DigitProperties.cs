/*
 * Shows an integer as a row of digit sprites, one UISprite per decimal place from the ones digit
 * upward; setting Value or replacing the sprite-name table redraws at once.
 */
using UnityEngine;

/// <summary>
/// DigitProperties
/// </summary>
public class DigitProperties : MonoBehaviour
{
	[SerializeField]
	private UISprite[] mDigits;

	private string[]   mSpriteNames = { "fig_item_0", "fig_item_1", "fig_item_2", "fig_item_3",
										"fig_item_4", "fig_item_5", "fig_item_6", "fig_item_7",
										"fig_item_8", "fig_item_9"};	// デフォルトはアイテムのスプライト


	private int mValue;
	public int Value
	{
		get
		{
			return mValue;
		}
		set
		{
			mValue = value;
			DisplayUpdate();
		}
	}

	/// <summary>
	/// Displayを表示するスプライト名のテーブルをセットする
	/// </summary>
	public void SetupNumberSprites(params string [] spriteNames)
	{
		mSpriteNames = spriteNames.Clone() as string[];
		DisplayUpdate();
	}

	/// <summary>
	/// Displayの更新
	/// </summary>
	private void DisplayUpdate()
	{
		// Each slot takes num % 10 and then num /= 10, so 47 on three slots shows 7, 4, 0; a
		// negative remainder leaves that sprite as it was.
		int num = mValue;

		for (int i = 0; i < mDigits.Length; i++)
		{
			UISprite ui_digit = mDigits[i];

			if (ui_digit != null)
			{
				int n = num % 10;
				if (0 <= n && 10 > n) 
				{
					ui_digit.spriteName = mSpriteNames[n];
				}
			}
			num /= 10;
		}
	}

}
