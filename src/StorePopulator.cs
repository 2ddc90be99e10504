/*
 * Fills a store entry's UI from the StoreEntry found by group and ID. On each enable it waits one
 * frame, then Populate looks up the entry, caches and hides the child nodes named "StoreEntry_"
 * plus each Content value, and UpdateContent shows only the parts that apply. Title, icon, amount
 * and campaign are always attempted. DeterminePurchaseOption picks the price or waiting view and
 * decides whether the StoreTriggers component is enabled. StoreTriggers and StoreMonitor are added
 * if missing, and the group and ID setters copy their values into StoreTriggers. The icon is
 * loaded through DLCManager, and m_loading and m_loaded track that request so UnloadIcon releases
 * it only once started.
 */
using UnityEngine;
using System.Collections;
using Belletra;

/// <summary>
/// ショップ情報を表示する。
/// </summary>
public class StorePopulator : MonoBehaviour
{
	/// <summary>
	/// DeterminePurchaseOption tests IgnoreTimeOut with a mask, so it can be combined with further
	/// flags.
	/// </summary>
	[System.Flags]
	public enum Display	//!< 表示条件
	{
		IgnoreTimeOut	= (1<<0),	//!< 時間切れを無視する。
	}

	private const string StringFormat_Free = "STORE_FREE";

	/// <summary>
	/// Each value is both an index into m_contentObject and, through its name, the suffix of the
	/// child node looked up, e.g. ItemSprite becomes "StoreEntry_ItemSprite". Renaming a member
	/// changes which node is found.
	/// </summary>
	private enum Content
	{
		Title = 0,			//!< タイトル
		MoneyCost,			//!< 料金：価値
		RingCost,			//!< 料金：リング
		Amount,				//!< 数
		CurrencyGroup,		//!< 料金
		ConversionGroup,	//!< 権利変換
		Unavailable,		//!< 現在利用できません
		TimeOut,			//!< 残り時間
		CurrencyIcon_Ring,	//!< 料金アイコン：指輪
		CurrencyIcon_Star,	//!< 料金アイコン：星
		ItemSprite,			//!< アイテムの画像
		NotificationText,	//!< 通知のメッセージ
		NotificationGroup,	//!< 説明：通知用
		CampaignIncreased,	//!< 通知以外の説明群：キャンペーン加算ロゴ
		Free,				//!< プロモーション価格表記（無償）
	}

	private enum PurchaseOptions
	{
		Preparing,		//!< 準備中
		Available,		//!< 購入できる
		Unavailable,	//!< 品切れ
		Pending,		//!< 購入しにくい
	}

	[SerializeField] private StoreContent.emGroup m_storeGroup = default(StoreContent.emGroup);	//!< ストアグループ
	[SerializeField] private int m_storeId = default(int);	//!< ストアのID

	/// <summary>
	/// Indexed by (int)Content. A null slot means the node was not found, and each Display method
	/// returns early on it.
	/// </summary>
	private GameObject[] m_contentObject;	//!< 各表示要素
	/// <summary>
	/// Passed to DLCManager.Load and kept so UnloadIcon can release the same resource.
	/// </summary>
	private int m_loadIconId;				//!< 読み込みIcon ID
	/// <summary>
	/// Set once Load has been requested and cleared by either callback.
	/// </summary>
	private bool m_loading;					//!< 読み込み中か
	private bool m_loaded;					//!< 読み込み完了したか

	/// <summary>
	/// ストアグループ
	/// </summary>
	public StoreContent.emGroup StoreGroup
	{
		get { return m_storeGroup; }
		// Only StoreTriggers is updated here; the labels keep showing the old entry until Populate
		// runs again.
		set { m_storeGroup = value;	UpdateComponentsWithStoreEntry( m_storeGroup, m_storeId ); }
	}

	/// <summary>
	/// ストアのID
	/// </summary>
	public int StoreId
	{
		get { return m_storeId; }
		set { m_storeId = value; UpdateComponentsWithStoreEntry( m_storeGroup, m_storeId ); }
	}

	/// <summary>
	/// 表示の条件
	/// </summary>
	public Display DisplayState
	{
		// Readable only inside this class, where DeterminePurchaseOption checks IgnoreTimeOut.
		private get;
		set;
	}

	/// <summary>
	/// 表示中のストア情報を内容に反映させる
	/// </summary>
	public void Populate()
	{
		// The entry is looked up afresh on each call, so store data changes show on the next
		// enable or explicit call.
		StoreContent.StoreEntry entryToUse = StoreContent.GetStoreEntryByStoreId( m_storeGroup, m_storeId );

		// Caching must come first, because it hides every node and each Display step below then
		// re-activates only what applies.
		CacheEntryContents( entryToUse );
		UpdateContent( entryToUse );
	}

	private void Awake()
	{
		//	必要なコンポーネントを追加しておく
		AddRequiredComponents();
	}

	/// <summary>
	/// Awake already ran the same call; the null checks make this one add nothing.
	/// </summary>
	private void Start()
	{
		//	必要なコンポーネントを追加しておく
		AddRequiredComponents();
	}

	private void OnEnable()
	{
		// Restarted on every enable, so the display refreshes each time the object becomes active.
		StartCoroutine(StartPendingActivation());
	}

	private void OnDisable()
	{
		if( null == m_contentObject){ return;}
		GameObject texturedNode = m_contentObject[(int)Content.ItemSprite];
		if( null == texturedNode){ return;}

	}

	private IEnumerator StartPendingActivation()
	{
		// wait a frame so our parent has a chance to be enabled
		yield return null;

		// populate display
		Populate();
	}

	/// <summary>
	/// 表示中のストア情報を内容に反映させる
	/// </summary>
	/// <param name="entryToUse"></param>
	private void UpdateContent( StoreContent.StoreEntry entryToUse )
	{
		DisplayTitle( entryToUse );
		DisplayTexture( entryToUse );
		DisplayAmount( entryToUse );
		DisplayNotification( entryToUse );
		DisplayCampaign( entryToUse );

		PurchaseOptions purchaseOption = DeterminePurchaseOption( entryToUse );
		switch(purchaseOption)
		{
		case PurchaseOptions.Available:		DisplayCost( entryToUse );		break;	//	購入可能
		case PurchaseOptions.Unavailable:	DisplayUnavailable( entryToUse );	break;	//	品切れ
		case PurchaseOptions.Preparing:		DisplayPending();				break;	//	準備中
		case PurchaseOptions.Pending:		DisplayPending();				break;	//	購入しにくい
		}
		// Preparing and Pending both disable StoreTriggers; only Available enables it.
		EnableButton( PurchaseOptions.Available == purchaseOption );	//	購入可能な時だけボタンを有効
	}

	/// <summary>
	/// 各表示要素
	/// </summary>
	/// <param name="entry"></param>
	private void CacheEntryContents( StoreContent.StoreEntry entry )
	{
		//	名称が決まってるので、検索の上、管理しておく。
		if( null == m_contentObject )
		{
			// Allocated once with one slot per Content value. Later calls reuse it and search
			// again only for slots still null.
			m_contentObject = new GameObject[Utils.GetEnumCount<Content>()];
		}

		for(int i = 0; i < m_contentObject.Length; ++i)
		{
			if( null == m_contentObject[i])
			{
				Content contentId = (Content)i;
				string nodeName = string.Format("StoreEntry_{0}", contentId.ToString());
				m_contentObject[i] = Utils.FindTagInChildren( gameObject, nodeName );
			}

			if( null != m_contentObject[i] )
			{
				// Every found node starts hidden on each populate, and SetActiveRecursively hides
				// its children too.
				m_contentObject[i].SetActiveRecursively(false);
			}
		}
	}

	private void DisplayTitle( StoreContent.StoreEntry entryToUse )
	{
		GameObject titleNode = m_contentObject[(int)Content.Title];
		if( null == titleNode ){ return;}
		UILabel label = titleNode.GetComponent<UILabel>();
		if( null == label ){ return;}

		//	ローカライズ文字列を表示
		label.text = LanguageStrings.First.GetString( entryToUse.titleLabelName );

		// Shown only after the label is set; a missing UILabel leaves the title hidden.
		titleNode.SetActiveRecursively(true);
	}

	//! テクスチャ画像
	private void DisplayTexture( StoreContent.StoreEntry entryToUse )
	{
		GameObject texturedNode = m_contentObject[(int)Content.ItemSprite];
		if( null == texturedNode){ return;}

		// The node stays hidden here and is activated only by the successful load callback.
		LoadIcon( entryToUse, texturedNode );
	}

	//! 個数
	private void DisplayAmount( StoreContent.StoreEntry entryToUse )
	{
		GameObject amountNode = m_contentObject[(int)Content.Amount];
		if( null == amountNode){ return;}

		int amount = entryToUse.numAward;
		UILabel label = amountNode.GetComponent<UILabel>();
		if( (bool)label )
		{
			string stringToApply = LanguageUtils.FormatNumber( amount );
			label.text = stringToApply;
		}

		// Shown even when the node has no UILabel, in which case its text is left unchanged.
		amountNode.SetActiveRecursively(true);
	}

	//! 案内
	private void DisplayNotification( StoreContent.StoreEntry entryToUse )
	{
	}

	//! キャンペーン：加算されるアイテムの数、が変わることの通達
	private void DisplayCampaign( StoreContent.StoreEntry entryToUse )
	{
		GameObject baseObj = m_contentObject[(int)Content.CampaignIncreased];
		if( null == baseObj){ return;}
		UILabel nameLabel = baseObj.GetComponent<UILabel>();
		if( null == nameLabel){ return;}

		//	キャンペーン情報
		int favorValue = entryToUse.addPerValue;
		// Example: addPerValue 20 formats "SHOP_BONUS" with 20 as argument {0}. Zero or a negative
		// value keeps the logo hidden.
		if( 0 < favorValue)
		{
			string stringFormat = LanguageStrings.First.GetString("SHOP_BONUS");
			nameLabel.text =  string.Format(stringFormat, favorValue);
			baseObj.SetActiveRecursively(true);
		}
		else
		{
			baseObj.SetActiveRecursively(false);
		}
	}

	//! 料金
	private void DisplayCost( StoreContent.StoreEntry entryToUse )
	{
		GameObject costGroup = m_contentObject[(int)Content.CurrencyGroup];
		GameObject amountNode = m_contentObject[(int)Content.MoneyCost];
		GameObject amountNodeRing = m_contentObject[(int)Content.RingCost];
		GameObject amountIconRing = m_contentObject[(int)Content.CurrencyIcon_Ring];
		GameObject amountIconStar = m_contentObject[(int)Content.CurrencyIcon_Star];
		GameObject conversionGroup = m_contentObject[(int)Content.ConversionGroup];
		GameObject freeOfferLabelNode = m_contentObject[(int)Content.Free];

		// If any of these seven nodes is missing, no price view is shown at all.
		if(null == costGroup
			|| null == amountNode
			|| null == amountNodeRing
			|| null == amountIconRing
			|| null == amountIconStar
			|| null == conversionGroup
			|| null == freeOfferLabelNode
			){ return;}

		if( StoreContent.emPaymentMethod.Free == entryToUse.paymentMethod )	//	無償オファー
		{
			//	[68_Store画面UI仕様更新対応.xlsx]
			LocalisedStringProperties.SetLocalisedString( freeOfferLabelNode, StringFormat_Free );
			costGroup.SetActiveRecursively(true);
			// Activating the group recursively also turns on its children, so the unused label
			// must be hidden after that call, not before.
			amountNode.SetActiveRecursively(false);
		}
		else if(StoreContent.emPaymentMethod.Money == entryToUse.paymentMethod)	//	マネー
		{
			UILabel label = amountNode.GetComponent<UILabel>();
			if (null != label)
			{
				//	StoreEntryをもとにして値段を表示する
				label.text = entryToUse.costText;
			}
			costGroup.SetActiveRecursively(true);
			// Same order as the free case: the group is activated first, then the free label is
			// hidden.
			freeOfferLabelNode.SetActiveRecursively(false);
		}
		else	//	金以外 = 星・指輪
		{
			// Star and ring prices both come from StoreUtils.GetItemCost and both go into the ring
			// cost label.
			int cost = StoreUtils.GetItemCost(entryToUse);
			string stringToApply = LanguageUtils.FormatNumber( cost );

			UILabel label = amountNodeRing.GetComponent<UILabel>();
			if (null != label)
			{
				//	StoreEntryをもとにして値段を表示する
				label.text = stringToApply;
			}
			// Both currency icons turn on with the group. The one not matching the method is then
			// hidden; any other method leaves both visible.
			conversionGroup.SetActiveRecursively(true);

			//	通貨の種類
			if(StoreContent.emPaymentMethod.Ring == entryToUse.paymentMethod)
			{
				amountIconStar.SetActiveRecursively(false);
			}
			else if(StoreContent.emPaymentMethod.RedStarRing == entryToUse.paymentMethod)
			{
				amountIconRing.SetActiveRecursively(false);
			}
		}
	}

	//!	品切れ
	private void DisplayUnavailable( StoreContent.StoreEntry entryToUse )
	{
		GameObject unavailableState = m_contentObject[(int)Content.Unavailable];
		if(null == unavailableState){ return;}
		// Shown before looking for the notification group, which is hidden when present.
		unavailableState.SetActiveRecursively(true);

		GameObject notificationGroup = m_contentObject[(int)Content.NotificationGroup];
		if( (bool)notificationGroup )
		{
			notificationGroup.SetActiveRecursively(false);
		}
	}

	//!	品切れ以外の、準備中・購入しにくい、のどちらかです
	private void DisplayPending()
	{
		GameObject pendingState = m_contentObject[(int)Content.TimeOut];
		if(null == pendingState){ return;}
		// Preparing and Pending share this view, which activates the TimeOut node.
		pendingState.SetActiveRecursively(true);
	}

	//	ボタンの有効・無効化
	private void EnableButton(bool enable)
	{
		//	ボタンの有効
		StoreTriggers triggers = GetComponent<StoreTriggers>();
		if((bool)triggers)
		{
			triggers.Enabled = enable;
		}
	}

	//	ボタンの押し方を決める
	private PurchaseOptions DeterminePurchaseOption( StoreContent.StoreEntry entryToUse )
	{
		// Preparing takes priority. Example: if the store is active and IgnoreTimeOut is unset,
		// the result is Pending; with IgnoreTimeOut set it is Available.
		if( StoreUtils.IsStorePreparing() )
		{
			return PurchaseOptions.Preparing;
		}
		else if( StoreUtils.IsStoreActive()
			&& (DisplayState & Display.IgnoreTimeOut) != Display.IgnoreTimeOut)
		{
			return PurchaseOptions.Pending;
		}

		return PurchaseOptions.Available;
	}

	private void UpdateComponentsWithStoreEntry(StoreContent.emGroup storeGroup, int storeId)
	{
		StoreTriggers triggers = GetComponent<StoreTriggers>();
		if( null != triggers)
		{
			// Keeps StoreTriggers pointing at the same entry as this populator.
			triggers.EntryStoreGroup = storeGroup;
			triggers.EntryStoreId = storeId;
		}
	}

	//! 必要なコンポーネントを用意する
	private void AddRequiredComponents()
	{
		StoreTriggers triggers = GetComponent<StoreTriggers>();
		if (triggers == null)
		{
			// Only a newly added StoreTriggers gets the serialized group and ID here. An existing
			// one keeps its values until a setter runs.
			triggers = gameObject.AddComponent<StoreTriggers>();
			triggers.EntryStoreGroup = m_storeGroup;
			triggers.EntryStoreId = m_storeId;
		}

		StoreMonitor monitor = GetComponent<StoreMonitor>();
		if (monitor == null)
		{
			gameObject.AddComponent<StoreMonitor>();
		}
	}

	//! 画像を表示する
	private void LoadIcon( StoreContent.StoreEntry entryToUse, GameObject textureNode )
	{
		//	DLCManagerにリソースを問い合わせる
		int itemType = Constants.GetIdType(entryToUse.storeItemId);
		int itemValue = entryToUse.numAward;
		// The quantity from numAward takes part in the ID, together with the type taken from
		// storeItemId.
		m_loadIconId = Constants.MakeIdByQuantity(itemType, itemValue);

		Belletra.DLCManager.Instance.Load
		(
			m_loadIconId,
			//	取得成功
			result =>
			{
				var itemTxture = result.Texture;
				UITexture uiTexture = textureNode.GetComponent<UITexture>();
				// With no UITexture the texture is dropped and the node stays hidden, but the load
				// still counts as finished.
				if (uiTexture)
				{
					uiTexture.mainTexture = itemTxture;
					textureNode.SetActive(true);
				}
				
				//	表示状態を更新
				m_loaded = true;
				m_loading = false;
			},
			//	取得失敗
			result =>
			{
				//	表示状態を更新
				m_loaded = true;
				m_loading = false;
			}
		);

		//	表示状態を更新
		m_loading = true;
	}

	/// <summary>
	/// データを外部メモリから開放する
	/// </summary>
	private void UnloadIcon( GameObject textureNode )
	{
		//	読み込みを開始している場合のみ
		if(m_loading || m_loaded)
		{
			// Runs only when a load was requested, so DLCManager.Unload receives only an ID that
			// was passed to Load.
			UITexture uiTexture = textureNode.GetComponent<UITexture>();
			uiTexture.mainTexture = null;
			textureNode.SetActive(false);

			Belletra.DLCManager.Instance.Unload( m_loadIconId );
		}

		//	リセット
		m_loadIconId = 0;
		// Reset in every case, so a later LoadIcon starts with both flags false and no stored ID.
		m_loading = false;
		m_loaded = false;
	}
}
