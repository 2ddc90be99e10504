/*
 * Drives the home menu screen: it shows the player's mileage, character level, leader and sub chao
 * icons, the item and badge slots, the resulting ability texts and an unread-message badge. Each
 * time it is enabled it runs, one after another, a full refresh, the queued present popups and a
 * tutorial check. Selections from the slots flow through Event_SelectMenuInfo into
 * RunModifierStorage.SlotItem and UseItemIDList, which the ability panel and the start request
 * read. Starting a run is a two-step store purchase: Trigger_RequestStartGame requests the
 * pre-play group, and the purchase-completed handler chains the play purchase and then clicks the
 * start trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

public class MenuHomeWindow : MonoBehaviour
{
	[SerializeField]
	private GuiTrigger m_guiTrigger;
	[SerializeField]
	private UILabel m_guideText;
	[SerializeField]
	private UILabel m_nameText;
	[SerializeField]
	private UITexture m_chaoLeaderImage;
	[SerializeField]
	private UISprite[] m_chaoLeaderRarity = new UISprite[3];
	[SerializeField]
	private UITexture m_chaoSubImage;
	[SerializeField]
	private UISprite[] m_chaoSubRarity = new UISprite[3];
	[SerializeField]
	private MenuHomeItemList m_itemList;
	[SerializeField]
	private MenuHomeAbilityList m_abilityList;
	[SerializeField]
	private MenuBadge m_unreadMessage;
	[SerializeField]
	private MenuBadge m_campaignBadge;
	[SerializeField]
	private GameObject m_startGameTrigger;

	[SerializeField]
	private GameObject m_tutorialObject;
	/// <summary>
	/// Pushed to the panel buttons every frame by Update; StartTutorial sets it false while a
	/// tutorial waits to start.
	/// </summary>
	private bool m_isActiveButtons = true;

	/// <summary>
	/// 現在選択中のバッジ情報.
	/// </summary>
	private MenuItemInfo m_selectBadgeInfo;

	/// <summary>
	/// Item ids added to the item list in this order, after the badge entry, by
	/// RefreshItemInfoPanels.
	/// </summary>
	private readonly int[] s_ItemList = new int[]
	{
		110003,
		110004,
		110005,
		100001,
		100002,
		100000,
		110000,
		110001,
		110002,
	};

	//=====================================================================
	//  [ATTR] Instance
	//=====================================================================
	static MenuHomeWindow s_instance = null;
	/// <summary>
	/// Set in Start to the most recently started window; null until then.
	/// </summary>
	public static MenuHomeWindow Instance { get { return s_instance; } }

	//=====================================================================
	//  [ATTR] Public
	//=====================================================================
	public void SelectBadgeInfo(CharaBadgeListItem badgeItem)
	{
		// Does nothing until a badge slot has been stored through Event_SelectBadgeInfo.
		if (m_selectBadgeInfo != null)
		{
			if (badgeItem != null) {
				m_selectBadgeInfo.Init(Event_SelectBadgeInfo, badgeItem.charaBadgeId, 1, badgeItem.charaBadgeCost);
				m_selectBadgeInfo.SetSelect(true);
			}
			else
			{
				// With no badge item the slot falls back to the no-badge id MakeId(14, 7), shown
				// unselected with the owned count and price for that id.
				int badgeId = Constants.MakeId(14, 7);
				int num = GetModifierNum(badgeId);
				int cost = GetModifierCost(badgeId);
				m_selectBadgeInfo.Init(Event_SelectBadgeInfo, badgeId, num, cost);
				m_selectBadgeInfo.SetSelect(false);
			}
			// Passing the badge through Event_SelectMenuInfo adds it to SlotItem when selected and
			// removes it when not, then rebuilds UseItemIDList and the ability texts.
			Event_SelectMenuInfo(m_selectBadgeInfo);
		}
	}

	//=====================================================================
	//  Link
	//=====================================================================
	private void Start()
    {
		s_instance = this;

		// 走行距離表示
		if (m_guideText != null)
		{
			string text = LanguageStrings.First.GetString("MILEAGE_DISTANCE");
			text += ServerInterface.MileageState.totalDistance + "m";
			m_guideText.text = text;
		}

		// Registers for store completion and game reset events; store completion is registered at
		// the lowest priority.
		EventDispatch.RegisterInterest("OnStorePurchaseCompleted", this, EventDispatch.Priority.Lowest);
		EventDispatch.RegisterInterest("OnGameReset", this);
	}

	private void OnEnable()
    {
		m_campaignBadge.enabled = true;
		StartCoroutine(OnEnableFlow());
	}

	/// <summary>
	/// Each step is awaited, so the present popups appear only after the panels are rebuilt, and
	/// the tutorial check waits until every present popup is closed.
	/// </summary>
	private IEnumerator OnEnableFlow()
	{
		m_campaignBadge.enabled = true;

		// ------------------------
		// リフレッシュ
		// ------------------------
		yield return StartCoroutine(RefreshAll());

		// ------------------------------
		// お知らせポップアップ表示チェック
		// ------------------------------
		yield return StartCoroutine(NoticePopupCheck());

		// ------------------------------
		// チュートリアルチェック
		// ------------------------------
		yield return StartCoroutine(TutorialAllCheck());
	}

	private void OnDisable()
    {
 
    }

	//---------------------------------------------------------------------
	// [STEP] Update
	//---------------------------------------------------------------------
	private void Update()
    {
		// Skipped while the trigger is in transition; otherwise the flag is reapplied each frame,
		// so while it is false any button enabled elsewhere is forced back off.
		if (m_guiTrigger != null && !m_guiTrigger.Transition)
		{
			m_guiTrigger.SetActivePanelButtons(m_isActiveButtons);
		}
	}

	void Trigger_CampaignInfo()
	{
		string message = ServerInterface.NoticeMessage.GetMessage(ServerNoticeMessage.CAMPAIGN_MESSAGE_ID);
		
		PopupScrollMessage dialog = PopupBase.Create<PopupScrollMessage>(DialogStack.Type.ScrollMessagePopup);
		dialog.SetMessageContent(message);
		// Both buttons share one empty handler and the back button is hidden.
		dialog.TriggerOkButton = dialog.TriggerCloseButton = () => {};
		dialog.VisibleBackButton = false;
	}

	void Trigger_RequestStartGame()
    {
        // Rebuilds the used-id list from the current slots so it matches what is about to be
        // bought; the purchase result arrives in Event_OnStorePurchaseCompleted.
        List<int> useItemIdList = RunModifierStorage.UseItemIDList;
        List<MenuItemInfo> slotItem = RunModifierStorage.SlotItem;
        useItemIdList.Clear();
        for (int i = 0; i < slotItem.Count; ++i)
        {
            useItemIdList.Add(slotItem[i].ItemId);
        }

        RunModifierStorage.RequestedStoreGroup = StoreContent.emGroup.PrePlayGame;
        StorePurchases.RequestPurchase(RunModifierStorage.RequestedStoreGroup, 0, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem);
    }

    void Event_SelectBadgeInfo(MenuItemInfo info)
    {
        if (info != null)
        {
            m_selectBadgeInfo = info;
        }		

        // Without a MoveToPageProperties on the item list the destination stays null and the
        // current page is kept.
        GuiTrigger destination = null;
        bool replaceCurrentPage = false;
        if (m_itemList != null)
		{
			MoveToPageProperties move = m_itemList.GetComponent<MoveToPageProperties>();
			if (move != null)
			{
				destination = move.DestinationPage;
				replaceCurrentPage = move.ReplaceCurrentPage;
			}
		}

		MenuStack.MoveToPage(destination, replaceCurrentPage);
		// After navigation the badge slot shows unselected and its button is disabled.
		info.SetSelect(false);
		info.SetButtonEnable(false);
    }

	void Event_SelectMenuInfo(MenuItemInfo info)
	{
        if (info != null)
        {
            // Slot membership follows the item's state: enabled and selected adds it once, enabled
            // and unselected removes it, and a disabled item is removed whatever its selection.
            List<MenuItemInfo> list = RunModifierStorage.SlotItem;
            if (list != null)
            {
                if (info.IsEnableButton)
                {
                    if (info.IsSelected)
                    {
                        // 選択されたアイテムをリストに加える
                        if (!list.Contains(info))
                        {
                            list.Add(info);
                        }
                    }
                    else
                    {
                        // 選択解除されたアイテムをリストから外す
                        list.Remove(info);
                    }
                }
                else
                {
                    // 選択されたアイテムを使い切ったらリストから外す
                    list.Remove(info);
                }
            }
        }

		// The id list is rebuilt from SlotItem even for a null info, so both lists stay in the
		// same order.
		RunModifierStorage.UseItemIDList.Clear();

        for (int i = 0; i < RunModifierStorage.SlotItem.Count; ++i)
        {
            RunModifierStorage.UseItemIDList.Add(RunModifierStorage.SlotItem[i].ItemId);
        }

        // Coroutines cannot start on an inactive GameObject, so the ability refresh is skipped
        // while the window is hidden; OnEnableFlow rebuilds it on the next enable.
        if (gameObject.active)
		{
			StartCoroutine(RefreshAbilityPanels());
		}
	}

	/// <summary>
	/// ストアで購入完了
	/// </summary>
	void Event_OnStorePurchaseCompleted(StoreContent.StoreEntry thisEntry, StorePurchases.Result result)
	{
		if (result == StorePurchases.Result.Success)
		{
			// Only a successful purchase of the requested group advances the chain; success for
			// another group leaves the request pending, and any failure ends it.
			if (RunModifierStorage.RequestedStoreGroup != StoreContent.emGroup.Illegal && RunModifierStorage.RequestedStoreGroup == thisEntry.group)
			{
				switch (thisEntry.group)
				{
					case StoreContent.emGroup.PrePlayGame:

						{	// プレイ開始の前処理の購入が終わったら、プレイ開始を購入。
							RunModifierStorage.RequestedStoreGroup = StoreContent.emGroup.PlayGame;
							// The play entry's cost is overwritten with the total of the chosen
							// items before it is requested.
							StoreContent.StoreEntry storeEntry = StoreContent.GetStoreEntry(RunModifierStorage.RequestedStoreGroup);
							storeEntry.numCost = RunModifierStorage.TotalCost;
							StorePurchases.RequestPurchase(RunModifierStorage.RequestedStoreGroup, 0, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem);
						}
						break;

					case StoreContent.emGroup.PlayGame:
						RunModifierStorage.RequestedStoreGroup = StoreContent.emGroup.Illegal;	// リクエスト終了
						// The start trigger receives OnClick as though the start button had been
						// pressed.
						m_startGameTrigger.SendMessage("OnClick");
						break;
				}
			}
		}
		else
		{
			RunModifierStorage.RequestedStoreGroup = StoreContent.emGroup.Illegal;	// リクエスト終了
		}
	}
	//---------------------------------------------------------------------
    // お知らせポップアップ表示チェック
    //---------------------------------------------------------------------

	IEnumerator NoticePopupCheck()
	{
		// Waits one frame before the first popup.
		yield return null;

		bool isWaiting = true;

		// サーバーから通知された「プレゼントBOX」を表示
		List<ServerPresentState> presentList = ServerInterface.PresentList;
		int i = 0;
		int max = presentList.Count;
		for (; i < max; ++i)
		{
			ServerPresentState present = presentList[i];

			// Each present gets its own hint popup; the loop waits frame by frame until OK or
			// close clears isWaiting, then pauses half a second before the next.
			isWaiting = true;
			string message = LanguageStrings.First.GetString("COMEBACK_REWARD");
			PopupHint dialog = PopupBase.Create<PopupHint>(DialogStack.Type.HintPopup, true);
			dialog.SetContent(message, present.m_itemId, present.m_num);
			dialog.TriggerOkButton = dialog.TriggerCloseButton = () => { isWaiting = false; };

			do
			{
				yield return null;
			} while (isWaiting);

			yield return new WaitForSeconds(0.5f);
		}

		// The list is emptied afterwards so the same presents are not shown again on the next
		// enable.
		presentList.Clear();
	}

	//---------------------------------------------------------------------
    // チュートリアルチェック
    //---------------------------------------------------------------------
	IEnumerator TutorialAllCheck()
	{
		bool ret = false;

		// Only the first controller whose Check passes is started; the loop breaks after it.
		MenuTutorialControler[] tutorialCtrl = m_tutorialObject.GetComponents<MenuTutorialControler>();
		if (tutorialCtrl != null)
		{
			for (int i = 0; i < tutorialCtrl.Length; ++i)
			{
				MenuTutorialControler ctrl = tutorialCtrl[i];
				if (ctrl.Check())
				{
					// Tutorial _9 needs the item buttons, so they are enabled and registered as
					// its clearButton targets; any other tutorial disables them.
					if (ctrl.tutorialId == Constants.Tutorial.emId._9)
					{
						// ステージ走ボタン選択が最優先
						m_itemList.SetButtonEnable(true);

						ctrl.clearButton.Clear();
						for (int j = 0; j < m_itemList.itemList.Count; ++j)
						{
							MenuItemInfo info = m_itemList.itemList[j];
							ctrl.clearButton.Add(info.buttonObject);
						}
					}
					else
					{
						// 他のチュートリアルの場合は、ステージ走のボタンは選べないようにしておく
						m_itemList.SetButtonEnable(false);
					}

					// Started without awaiting, so the check finishes while the one-second delay
					// runs.
					StartCoroutine(StartTutorial(ctrl, null, 1.0f));

					ret = true;
					break;
				}
			}
		}
		yield return null;
	}

	IEnumerator StartTutorial(MenuTutorialControler ctrl, System.Action action, float seconds)
	{
		// 開始処理
		m_isActiveButtons = false;
		// During the delay m_isActiveButtons is false, so Update keeps the panel buttons disabled
		// until the tutorial has started.
		yield return new WaitForSeconds(seconds);
		ctrl.StartTutorial(action);
		m_isActiveButtons = true;
	}

	//---------------------------------------------------------------------
	// 情報更新
	//---------------------------------------------------------------------
	IEnumerator RefreshAll()
	{
		// Waits one frame, then rebuilds character, item and ability panels in that order, so the
		// ability texts reflect the slots the item refresh restores.
		yield return null;

		// ------------------------
		// キャラクター情報の更新
		// ------------------------
		yield return StartCoroutine(RefreshCharaInfoPanels());

		// ------------------------
		// アイテム情報の更新
		// ------------------------
		yield return StartCoroutine(RefreshItemInfoPanels());

		// ------------------------
		// アビリティ情報の更新
		// ------------------------
		yield return StartCoroutine(RefreshAbilityPanels());

		EventDispatch.GenerateEvent("OnUpdateContent");

		if (m_unreadMessage != null)
		{
			int numUnreadMessage = ServerInterface.PlayerState.m_numUnreadMessages;
			// The unread badge appears only for a positive count; zero or below hides it.
			if(0 < numUnreadMessage)
			{ 
				m_unreadMessage.SetText(numUnreadMessage.ToString());
				m_unreadMessage.enabled = true;
			}
			else
			{
				m_unreadMessage.enabled = false;
			}
		}
	}

	private IEnumerator RefreshCharaInfoPanels()
	{
		int characterIndex = (int)CharacterManager.CurrentCharacter;
		// Characters at max level show Lv.Max in place of the number.
		if (!DataMediator.GetOwnCharacterIsMaxLevelByIndex(characterIndex))
		{
			int level = DataMediator.GetOwnCharacterLevelByIndex(characterIndex);		// レベル
			m_nameText.text = " Lv." + level;
		}
		else
		{
			m_nameText.text = " Lv.Max";
		}

		// ------------------------------
		// メインチャオ画像表示
		int leaderChaoId = DataMediator.GetOwnChaoLeaderId();
		SetChaoIcon(m_chaoLeaderImage, m_chaoLeaderRarity, leaderChaoId);

		// Yields a frame between the leader and sub icons.
		yield return null;

		// ------------------------------
		// サブチャオ画像表示
		int subChaoId = DataMediator.GetOwnChaoSubId();
		SetChaoIcon(m_chaoSubImage, m_chaoSubRarity, subChaoId);
	}

	/// <summary>
	/// チャオのアイコン設定
	/// </summary>
	private void SetChaoIcon(UITexture chaoImage, UISprite[] rarityImageTable, int chaoId)
	{
		if (chaoImage != null)
		{
			// The image stays hidden until its texture loads; an id of zero or below, or a failed
			// load, leaves it hidden.
			chaoImage.enabled = false;

			if (chaoId > 0)
			{
				// Asset id is built from type 41 and the chao id's index.
				int chaoImageId = Belletra.Constants.MakeId(41, Belletra.Constants.GetIdIndex(chaoId));
				DLCManager.Instance.Load(chaoImageId,
				delegate(AssetBundleResult result)
				{
					Texture tex = result.Texture;
						if (tex != null && chaoImage != null)
						{
							chaoImage.mainTexture = tex;
							chaoImage.enabled = true;
						}
				},
				delegate(AssetBundleResult result)
				{
				});
			}
		}

        // レアリティ表示
		if(rarityImageTable != null)
		{
			// Only the sprite whose index equals the rarity is shown, e.g. rarity 2 shows the
			// third sprite; with no chao the index stays -1 and all are hidden.
			int chaoRarityIndex = -1;
			if(chaoId > 0)
			{
                chaoRarityIndex = DataMediator.GetChaoRarityById(chaoId);
			}

			for (int i = 0; i < rarityImageTable.Length; ++i)
			{
				if (rarityImageTable[i] != null)
				{
					if (i == chaoRarityIndex)
					{
						rarityImageTable[i].enabled = true;
					}
					else
					{
						rarityImageTable[i].enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// アイテム情報の更新.
	/// </summary>
	private IEnumerator RefreshItemInfoPanels()
	{
		// Starts from the no-badge id and takes the first slot item of type 14 as the equipped
		// badge.
		int badgeId = Constants.MakeId(14, 7);

		// スロットに入っているバッジを探す
		List<MenuItemInfo> itemList = RunModifierStorage.SlotItem;
		for (int i = 0; i < itemList.Count; ++i)
		{
			int type = Constants.GetIdType(itemList[i].ItemId);
			if (type == 14)
			{
				badgeId = itemList[i].ItemId;
				break;
			}
		}

		// 選択中のバッジの表示
		{
			int num = 0;
			int cost = 0;
			if (badgeId > 0)
			{
				num = GetModifierNum(badgeId);
				cost = GetModifierCost(badgeId);
			}

			// The badge entry uses Event_SelectBadgeInfo, which navigates, while the items below
			// use Event_SelectMenuInfo.
			m_itemList.AddItem(Event_SelectBadgeInfo, badgeId, num, cost);
		}

		yield return null;

		int max = s_ItemList.Length;
		for (int i = 0; i < max; ++i)
		{
			int itemId = s_ItemList[i];
			int num = 0;
			int cost = 0;
			if (itemId > 0)
			{
				num = GetModifierNum(itemId);
				cost = GetModifierCost(itemId);
			}
			m_itemList.AddItem(Event_SelectMenuInfo, itemId, num, cost);

			// One item is added per frame.
			yield return null;
		}

		// Iterates a copy because Event_SelectMenuInfo can remove entries from SlotItem, which
		// would skip items in the live list.
		List<MenuItemInfo> list = new List<MenuItemInfo>(RunModifierStorage.SlotItem);
		for (int i = 0; i < list.Count; ++i)
		{
			// サーバーから復帰したアイテムを選択状態で表示
			list[i].SetSelect(true);
			Event_SelectMenuInfo(list[i]);
		}
		list.Clear();
	}

    /// <summary>
    /// アイテムを所有している数
    /// </summary>
	private int GetModifierNum(int itemId)
	{
		return ServerInterface.PlayerState.GetNumItemById(itemId);
	}

    /// <summary>
    /// アイテムの値段
    /// </summary>
	private int GetModifierCost(int itemId)
	{
		int cost = 0;
		StoreContent.StoreEntry entry = StoreContent.GetStoreEntryByStoreId(StoreContent.emGroup.Modifiers, itemId);
		if (entry != null)
		{
			cost = entry.numCost;
		}

		// A campaign in session replaces the store price, e.g. a store cost of 3000 with a
		// campaign iContent of 1500 returns 1500; with neither the cost is 0.
		ServerCampaignData camp = ServerInterface.CampaignState.GetCampaignInSession(itemId);
		if (camp != null && camp.InSession())
		{
			cost = camp.iContent;
		}

		return cost;
	}

	/// <summary>
	/// アビリティ情報の更新.
	/// </summary>
	private IEnumerator RefreshAbilityPanels()
	{
		// Clears the old texts, then lists abilities from the current character, chao and modifier
		// items, skipping any whose value is zero.
		m_abilityList.ClearAbilityText();

		// アビリティ表示処理 
		DataMediator.MakeSource source =
			DataMediator.MakeSource.UsingCharacter | DataMediator.MakeSource.Chao | DataMediator.MakeSource.ModifierItem;
		PlayerModifiedData modifiedData = DataMediator.MakePlayerModifiedData(source);

		int numAbility = modifiedData.GetAbilityCount();
		for (int i = 0; i < numAbility; ++i)
		{
			PlayerModifiedData.AbilityData abilityData = modifiedData.GetAbilityDataByIndex(i);
			int abilityId = abilityData.GetId();
			float abilityValue = abilityData.GetValue();
			if (abilityValue != 0)
			{
				string expMessage = DataMediator.GetAbilityExplanationById(abilityId, abilityValue);
				m_abilityList.AddAbilityText(abilityId, expMessage);
            }
        }
        yield return null;
    }

	void Event_OnGameReset()
	{
		// Resets tutorial state on the game reset event.
		MenuTutorialControler.Reset();
	}
}
