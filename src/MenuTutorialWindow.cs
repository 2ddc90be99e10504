/*
 * Dialog that shows a tutorial's caption and message for an id. SetContent pushes a Content onto a
 * stack and applies it one frame later. UpdateContent takes the top entry, and UpdateInfoFromId
 * looks up its language keys in MenuTutorialSystem's tables, translates them and fills the labels.
 * A label whose text comes out empty is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using Belletra;

/// <summary>
/// チュートリアルダイアログ.
/// </summary>
public class MenuTutorialWindow : PopupBase
{
	#region Public Memo

	#endregion

	#region Public Member Methods

	/// <summary>
	/// コンテンツを設定します.
	/// </summary>
	public void SetContent( int id )
	{
		Content content  = new Content();
		content.m_id     = id;
		content.m_active = true;
		// The stack grows on each call; the most recent push is the one UpdateContent shows.
		m_stackedContent.Push( content );
		StartCoroutine( StartPendingActivation() );
	}
	#endregion

	#region Private Member Methods

	/// <summary>
	/// 空のContentインスタンスを返却.
	/// </summary>
	private Content GetFreeContent()
	{
		// The pool is built on first use.
		if ( null == m_contentPool )
		{
			InitialiseContentPool();
		}
		for ( int i = 0; i < m_contentPool.Length; ++i )
		{
			if( !m_contentPool[i].m_active )
			{
				return m_contentPool[i];
			}
		}

		// Returns null when all ContentPoolSize entries are active.
		return null;
	}
	/// <summary>
	/// PoolされているContentを初期化する
	/// </summary>
	private void InitialiseContentPool()
	{
		m_contentPool = new Content[ ContentPoolSize ];
		for ( int i = 0; i < m_contentPool.Length; ++i )
		{
			m_contentPool[i] = new Content();
		}
	}
	/// <summary>
	/// コンテンツの反映処理を1フレーム遅らせる
	/// </summary>
	/// <returns>IEnumerator</returns>
	private System.Collections.IEnumerator StartPendingActivation()
	{
		// Waits one frame, so the labels are written on the next frame rather than during
		// SetContent.
		yield return null;
		UpdateContent();
	}

	/// <summary>
	/// コンテンツ設定を更新
	/// </summary>
	private void UpdateContent()
	{
		// When the dialog is inactive, nothing is written, and this path does not apply the
		// content later.
		if( !gameObject.active ){ return; } // 表示されてなかったら書き換えない.

		if( null == m_captionLabel || null == m_messageLabel ){ return; } // 書き換え対象の`Label`が無いので処理しない.

		// Peek needs a non-empty stack, which the SetContent push before scheduling provides.
		Content stackTop = m_stackedContent.Peek();
		UpdateInfoFromId( stackTop.m_id );
	}

	/// <summary>
	/// チュートリアル情報を取得し設定.
	/// </summary>
	private void UpdateInfoFromId( int id )
	{
		// Out-of-range ids clear and hide both labels.
		if( 0 <= id && Constants.Tutorial.MaxCount > id )
		{
			string captionTextKey = string.Empty;
			string messageTextKey = string.Empty;

			// An id missing from a table leaves its key empty, which hides that label.
			if( MenuTutorialSystem.CaptionTextIdDic.ContainsKey( id ) )
			{
				captionTextKey = MenuTutorialSystem.CaptionTextIdDic[ id ]; // テキストを取得.
			}

			if( MenuTutorialSystem.MessageTextIdDic.ContainsKey( id ) )
			{
				messageTextKey = MenuTutorialSystem.MessageTextIdDic[ id ]; // テキストを取得.
			}

			if( string.Empty != captionTextKey )
			{
				// キャプション.
				string translatedCaption = LanguageStrings.First.GetString( captionTextKey );
				SetCaption( translatedCaption );

			}
			else
			{
				SetCaption( string.Empty );
			}

			if( string.Empty != messageTextKey )
			{
				// 本文.
				string translated = LanguageStrings.First.GetString( messageTextKey );
				SetMessage( translated );
			}
			else
			{
				SetMessage( string.Empty );
			}

		}
		else
		{
			SetCaption( string.Empty );
			SetMessage( string.Empty );
		}
	}

	/// <summary>
	/// チュートリアルのキャプションを設度.
	/// </summary>
	private void SetCaption( string text )
	{
		if( null != m_captionLabel )
		{
			// Empty text hides the label, and the label keeps its previous text.
			if( string.Empty != text )
			{
				m_captionLabel.text = text;
				m_captionLabel.active = true;
			}
			else
			{
				m_captionLabel.active = false;
			}
		}
	}

	/// <summary>
	/// チュートリアルの本文を設度.
	/// </summary>
	private void SetMessage( string text )
	{
		if( null != m_messageLabel )
		{
			if( string.Empty != text )
			{
				m_messageLabel.text = text;
				m_messageLabel.active = true;
			}
			else
			{
				m_messageLabel.active = false;
			}
		}
	}
	#endregion

	#region Private memo

	#endregion

	#region Private Type

	/// <summary>
	/// コンテンツ実体.
	/// </summary>
	private class Content
	{
		/// <summary>
		/// Marks a pool entry as in use; GetFreeContent returns only entries where this is false.
		/// </summary>
		public bool m_active;
		public int m_id;
	}
	#endregion

	#region Private Member Variable
	/// <summary>
	/// 一時表示用のContentプールサイズ
	/// </summary>
	private const int ContentPoolSize = 10;

	// ユーザに通知するメッセージ.
	[SerializeField]
	private UILabel m_captionLabel;
	[SerializeField]
	private UILabel m_messageLabel;

	// 実行中のコンテンツ.
	private Content[] m_contentPool;

	// 内部格納用のスタック.
	private Stack<Content> m_stackedContent = new Stack<Content>( ContentPoolSize );
	#endregion
}
