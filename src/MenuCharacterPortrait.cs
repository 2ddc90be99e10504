using UnityEngine;
using Belletra;

/// <summary>
/// キャラクターメニューのポートレート用
/// 手動ではなく選択に連動して画像読み込み
/// </summary>
public class MenuCharacterPortrait : MenuTexture
{
	/// <summary> 
	/// 初期化
	/// </summary>
	protected virtual void Start()
	{
		EventDispatch.RegisterInterest("OnCharacterSelect", this);
	}
	
	/// <summary>
	/// キャラクター選択更新
	/// </summary>
	void Event_OnCharacterSelect()
	{
		// The portrait ID is built from the CHARACTER category and the current selection index,
		// then loaded again each time the selection changes.
		int charaId = Constants.MakeId((int)(Constants.Category.CHARACTER), MenuCharacterWindow.CurrentCharacterSelectionIndex);
		
		// 初期化して読み込み
		SetTexture(null);
		SetLoadTexture(charaId);
	}
}
