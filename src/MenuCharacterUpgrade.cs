/*
 * Runs the character upgrade menu. It shows the selected character's special level, ability and
 * unlock progress, and lets the player unlock a locked character by spending tokens or buying them
 * through the store. Token taps are batched: each tap adds one pending token and moves a deadline
 * forward, and Update sends a single ServerUnlockCharacter event once that deadline passes. The
 * UnlockState field tracks each step from Idle through spending or buying to waiting for a reply.
 * Its setter blocks the character buttons while a reply is pending. Server and store replies come
 * back as events that reset the state and redraw the panels.
 */
using UnityEngine;
using System.Collections;

public class MenuCharacterUpgrade : MonoBehaviour
{
	private const float TokenSpendDelay = 0.5f;

	/// <summary>
	/// Static, so the selection carries over between enables of this menu. Start reseeds it from
	/// the current character.
	/// </summary>
	static Characters.Type s_selectedCharacterIndex = Characters.Type.Sonic;

	[SerializeField] GameObject m_selectedCharacterBadge = null;
	[SerializeField] UILabel m_characterName = null;
	[SerializeField] UILabel m_currentSpecialLevel = null;
	[SerializeField] UILabel m_currentSpecialProgress = null;
	[SerializeField] GameObject m_currentSpecialProgressBar = null;
	[SerializeField] UILabel m_specialAbilityLabel = null;
	[SerializeField] UILabel m_specialAbilityLevel = null;
	[SerializeField] GameObject m_unlockPanel = null;
	[SerializeField] GameObject m_upgradePanel = null;
	[SerializeField] GameObject m_unlockPadlock = null;
	[SerializeField] UILabel m_currentUnlockProgress = null;
	[SerializeField] GameObject m_currentUnlockProgressBar = null;
	[SerializeField] UILabel m_currentUnlockPercent = null;
	[SerializeField] UILabel m_currentTokenCount = null;
	[SerializeField] GameObject m_useTokenButton = null;
	[SerializeField] GameObject m_tokenIcon = null;
	[SerializeField] GameObject m_useTokenRedStarIcon = null;
	[SerializeField] GameObject m_useTokenThrobber = null;
	[SerializeField] GameObject m_useCharacterButton = null;
	[SerializeField] Animation m_padlockAnimation = null;
	[SerializeField] Animation m_tokenAnimation = null;
	[SerializeField] AudioClip m_unlockAudio = null;
	
	/// <summary>
	/// Idle: nothing is pending. SpendingTokens: taps are being gathered until the deadline. The
	/// two Waiting states: a server or store reply is due, and input is blocked.
	/// </summary>
	enum State
	{
		Idle,
		SpendingTokens,
		WaitingForSpendResponse,
		BuyingTokens,
		WaitingForBuyResponse,
	}
	
	State m_unlockState = State.Idle;
	
	Vector3 m_unlockProgressBarScale;
	Vector3 m_specialProgressBarScale;
	
	/// <summary>
	/// Pending tokens chosen but not yet sent. RefreshUnlockProgressBars shows them as progress
	/// already made and takes them off the displayed token count.
	/// </summary>
	int m_tokensToSpend = 0;
	int m_tokensPurchased = 0;
	/// <summary>
	/// Deadline in realtimeSinceStartup seconds. Update sends the pending tokens once this time has
	/// passed.
	/// </summary>
	float m_tokenSpendTime = 0.0f;
	
	/// <summary>
	/// Setting this also raises OnCharacterSelect, so every listener, this menu included, redraws
	/// for the new character.
	/// </summary>
	public static Characters.Type CurrentCharacterSelection
	{
		get
		{
			return s_selectedCharacterIndex;
		}
		set
		{
			s_selectedCharacterIndex = value;
			EventDispatch.GenerateEvent("OnCharacterSelect");
		}
	}
	
	/// <summary>
	/// The setter reblocks the character buttons only when the value actually changes.
	/// </summary>
	State UnlockState
	{
		get
		{
			return m_unlockState;
		}
		set
		{
			if (m_unlockState != value)
			{
				m_unlockState = value;
				UpdateCharacterSelectButtons();
			}
		}
	}
	
	void Start()
	{
		s_selectedCharacterIndex = CharacterManager.CurrentCharacter;

		EventDispatch.RegisterInterest("OnCharacterSelect", this);
		EventDispatch.RegisterInterest("PowerUpLeveledUp", this);
		EventDispatch.RegisterInterest("ServerUnlockCharacter_Succeeded", this);
		EventDispatch.RegisterInterest("ServerUnlockCharacter_Failed", this);
		EventDispatch.RegisterInterest("OnTokensAwarded", this, EventDispatch.Priority.Lowest);
		EventDispatch.RegisterInterest("OnStorePurchaseCompleted", this);

		// Saves the full authored widths. UpdateProgressBar scales from these, so they must be
		// read before any bar is drawn; the one-frame wait in InitialiseMenu ensures that.
		m_unlockProgressBarScale = m_currentUnlockProgressBar.transform.localScale;
		m_specialProgressBarScale = m_currentSpecialProgressBar.transform.localScale;
	}
	
	void OnEnable()
	{
		StartCoroutine(InitialiseMenu());
	}
	
	/// <summary>
	/// Gathers taps. With 3 tokens held: tap 1 sets a pending count of 1 and a deadline of now+0.5.
	/// A tap 2 within 0.5s gives 2 and pushes the deadline to now+0.5 again. Tap 3 reaches the held
	/// count, so no delay is added, and the next Update sends all 3 in one request.
	/// </summary>
	void Update()
	{
		if((UnlockState == State.SpendingTokens) && (m_tokenSpendTime < Time.realtimeSinceStartup))
		{
			EventDispatch.GenerateEvent("ServerUnlockCharacter", Belletra.Constants.MakeId((int)InventoryItemCategory.character, (int)CurrentCharacterSelection), m_tokensToSpend);
			// Cleared as soon as the request is sent. The server reply, not the local count, now
			// holds the progress.
			m_tokensToSpend = 0;
			UnlockState = State.WaitingForSpendResponse;
			RefreshUseTokenButton();
		}
	}
	
	IEnumerator InitialiseMenu()
	{
		UnlockState = State.Idle;
		m_tokensPurchased = 0;
		m_tokensToSpend = 0;
		
		//wait a frame so that the selection gets processed. otherwise everthing will appear locked for 1 frame.
		yield return null;
		
		EventDispatch.GenerateEvent("OnCharacterSelect");
	}
	
	void Trigger_UseCharacter()
	{
			CharacterManager.CurrentCharacter = CurrentCharacterSelection;
	}
	
	/// <summary>
	/// Called when a power-up levels up. It passes showProgress true, so the particle effect can
	/// play when the special level rolls over.
	/// </summary>
	void Event_PowerUpLeveledUp(PowerUps.Type pUp)
	{
		RefreshSpecialLevel(true);
		RefreshAbility();
	}
	
	/// <summary>
	/// Clears any pending or purchased token counts, because they belonged to the previously
	/// selected character.
	/// </summary>
	void Event_OnCharacterSelect()
	{
		m_tokensToSpend = 0;
		m_tokensPurchased = 0;
		RefreshSpecialLevel(false);
		RefreshAbility();
		RepositionSelectedBadge();
		RefreshUnlockProgress(false);
		m_characterName.text = CharacterManager.GetCharacterName(CurrentCharacterSelection);
	}
	
	/// <summary>
	/// Progress counts up to 5 per special level. For example, 3 shows "3/5" and a bar at 0.6
	/// width. A value of 0 hides the bar, and if showProgress is set it also plays the level-up
	/// particles.
	/// </summary>
	void RefreshSpecialLevel(bool showProgress)
	{
		m_currentSpecialLevel.text = UpgradeStorage.CalculateSpecialLevel().ToString();
		
		int numPUpCommit = UpgradeStorage.CalculateSpecialLevelProgress();
		
		m_currentSpecialProgress.text = numPUpCommit + "/" + 5;
		
		if((numPUpCommit == 0) && showProgress)
		{
			ParticleSystem progressParticle = FrontEndParticles.Instance.m_upgradeSPLevel;
			
			progressParticle.transform.parent = m_currentSpecialProgressBar.transform.parent;
			progressParticle.transform.localPosition = Vector3.zero;
			progressParticle.gameObject.SetActiveRecursively(true);
			progressParticle.Clear();
			progressParticle.Play();
		}
		
		UpdateProgressBar(numPUpCommit / 5f, m_currentSpecialProgressBar, m_specialProgressBarScale);
	}
	
	void RefreshAbility()
	{
		CharacterAbility.Type ability = CharacterAbility.GetAbilityForCharacter(CurrentCharacterSelection);
		
		m_specialAbilityLabel.text = LanguageStrings.First.GetString(CharacterAbility.AbilityNameStrings[(int)ability]);
		m_specialAbilityLevel.text = string.Empty;
	}
	
	/// <summary>
	/// showProgressAnimations is true only after a successful server unlock. The unlock sequence
	/// then runs, and it ends by raising OnCharacterSelect, which calls this method again with
	/// false to show the unlocked panels.
	/// </summary>
	void RefreshUnlockProgress(bool showProgressAnimations)
	{
		bool unlocked = Characters.IsCharacterUnlocked(CurrentCharacterSelection);
		
		if(showProgressAnimations && unlocked)
		{
			StartCoroutine(DoUnlockSequence());
		}
		else
		{
			ShowAppropriatePanels(unlocked);
			
			if(!unlocked)
			{
				RefreshUnlockProgressBars();
			}
		}
	}
	
	void RefreshUnlockProgressBars()
	{
		ServerCharacterState charState = CharacterManager.GetCharacterState(CurrentCharacterSelection);
		
		// Example: 2 unlocks recorded, 1 pending, cost 5. This gives "3/5", "60%" and a bar at 0.6
		// of its width.
		int currentTokenProgress = charState.m_currentUnlocks + m_tokensToSpend;
		float tokenProgressPercentage = currentTokenProgress/(float)charState.m_tokenCost;
		
		m_currentUnlockProgress.text = currentTokenProgress + "/" + charState.m_tokenCost;
		m_currentUnlockPercent.text = ((int)(tokenProgressPercentage * 100)).ToString() + "%";
		UpdateProgressBar(tokenProgressPercentage, m_currentUnlockProgressBar, m_unlockProgressBarScale);
		
		RefreshUseTokenButton();
		m_currentTokenCount.text = (charState.m_numTokens - m_tokensToSpend).ToString();
	}
	
	/// <summary>
	/// The button has three modes. While a reply is awaited, it shows a throbber and is blocked.
	/// While held tokens exceed the pending count, it offers to use a token. Otherwise it shows the
	/// store price with the red star icon. For example, with 2 held and 2 pending it shows the
	/// price.
	/// </summary>
	void RefreshUseTokenButton()
	{
		bool unlocked = Characters.IsCharacterUnlocked(CurrentCharacterSelection);
		m_useTokenButton.SetActiveRecursively(!unlocked);

		if (!unlocked)
		{
			foreach (UISprite sprite in m_tokenIcon.GetComponentsInChildren<UISprite>())
			{
				sprite.spriteName = Characters.PrizeIcons[(int)CurrentCharacterSelection];
			}

			ServerCharacterState charState = CharacterManager.GetCharacterState(CurrentCharacterSelection);
			UILabel buttonLabel = m_useTokenButton.GetComponentInChildren<UILabel>();
			GuiButtonBlocker button = m_useTokenButton.GetComponent<GuiButtonBlocker>();

			if (UnlockState == State.WaitingForSpendResponse || UnlockState == State.WaitingForBuyResponse)
			{
				buttonLabel.gameObject.SetActiveRecursively(false);
				m_useTokenRedStarIcon.SetActiveRecursively(false);
				m_useTokenThrobber.SetActiveRecursively(true);
				button.Blocked = true;
			}
			else if (charState.m_numTokens > m_tokensToSpend)
			{
				m_useTokenThrobber.SetActiveRecursively(false);
				m_useTokenRedStarIcon.SetActiveRecursively(false);
				buttonLabel.gameObject.SetActiveRecursively(true);
				buttonLabel.text = LanguageStrings.First.GetString("CHARACTER_USE");
				button.Blocked = false;
			}
			else
			{
				m_useTokenThrobber.SetActiveRecursively(false);
				StoreContent.StoreEntry storeEntry = StoreContent.GetStoreEntryByStoreId(StoreContent.emGroup.CharacterUpgrade, Belletra.Constants.MakeId((int)InventoryItemCategory.character, (int)CurrentCharacterSelection));
				buttonLabel.gameObject.SetActiveRecursively(true);
				buttonLabel.text = StoreUtils.GetItemCost(storeEntry).ToString();
				m_useTokenRedStarIcon.SetActiveRecursively(true);
				button.Blocked = false;
			}
		}
	}
	
	/// <summary>
	/// Shows the locked layout first so the padlock can animate open. After the animation ends,
	/// raising OnCharacterSelect redraws the menu as unlocked.
	/// </summary>
	IEnumerator DoUnlockSequence()
	{
		ShowAppropriatePanels(false);
		RefreshUnlockProgressBars();
		
		// One shared particle system, reparented onto this object before it plays.
		ParticleSystem particles = FrontEndParticles.Instance.m_characterUnlock;
		
		particles.transform.parent = this.transform;
		particles.transform.localPosition = Vector3.zero;
		particles.gameObject.SetActiveRecursively(true);
		particles.Clear();
		particles.Play();
		Audio.PlayClip(m_unlockAudio, false);
		
		m_padlockAnimation.Play();
		while(m_padlockAnimation.isPlaying)
		{
			yield return null;
		}
		
		EventDispatch.GenerateEvent("OnCharacterSelect");
	}
	
	void ShowAppropriatePanels(bool unlocked)
	{
		m_upgradePanel.SetActiveRecursively(unlocked);
		m_useCharacterButton.SetActiveRecursively(unlocked);

		m_unlockPadlock.SetActiveRecursively(!unlocked);
		m_unlockPanel.SetActiveRecursively(!unlocked);
	}
	
	void UpdateProgressBar(float progress, GameObject progressBar, Vector3 initialScale)
	{
		if(progress > 0)
		{
			// Only the x scale changes, so the bar shrinks from its authored width. For example, a
			// progress of 0.25 gives a quarter of that width.
			progressBar.transform.localScale = new Vector3(initialScale.x * progress, initialScale.y, initialScale.z);
			progressBar.SetActiveRecursively(true);
		}
		else
		{
			progressBar.SetActiveRecursively(false);
		}
	}
	
	void UpdateCharacterSelectButtons()
	{
		bool waitingForResponse = ((UnlockState == State.WaitingForBuyResponse) || (UnlockState == State.WaitingForSpendResponse));
		
		foreach(CharacterSelectButton btn in this.transform.GetComponentsInChildren<CharacterSelectButton>())
		{
			GuiButtonBlocker blocker = btn.GetComponent<GuiButtonBlocker>();
			blocker.Blocked = waitingForResponse;
		}
	}
	
	/// <summary>
	/// The badge keeps its local offset as it moves under the selected button. MarkAsChanged makes
	/// NGUI redraw its sprites after the reparent.
	/// </summary>
	void RepositionSelectedBadge()
	{
		foreach(CharacterSelectButton btn in this.transform.GetComponentsInChildren<CharacterSelectButton>())
		{
			if(btn.m_character == CurrentCharacterSelection)
			{
				Vector3 localPosition = m_selectedCharacterBadge.transform.localPosition;
				m_selectedCharacterBadge.transform.parent = btn.transform;
				m_selectedCharacterBadge.transform.localPosition = localPosition;
				
				foreach(UISprite sprite in m_selectedCharacterBadge.GetComponentsInChildren<UISprite>())
				{
					sprite.MarkAsChanged();
				}
			}
			// Every call hides the Blaze button, whichever character is selected.
			if (btn.m_character == Characters.Type.Blaze)
			{
				btn.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Taps are ignored while a reply is pending.
	/// </summary>
	void Trigger_UseToken()
	{
		if ((UnlockState == State.WaitingForBuyResponse) || (UnlockState == State.WaitingForSpendResponse))
		{
			return;
		}
		
		int tokenCount = CharacterManager.GetCharacterState(CurrentCharacterSelection).m_numTokens;
		
		// This path is taken after a purchase, or when no tokens are held. If the held tokens
		// can't cover the rest of the cost, it buys through the store. For example, with cost 10,
		// 4 unlocks and 2 held, 2 < 6, so it buys. Otherwise it queues every held token, with no
		// delay.
		if((m_tokensPurchased > 0) || (tokenCount == 0))
		{
			ServerCharacterState charState = CharacterManager.GetCharacterState(CurrentCharacterSelection);
			
			if(tokenCount < (charState.m_tokenCost - charState.m_currentUnlocks))
			{
				UnlockState = State.WaitingForBuyResponse;
				RefreshUnlockProgressBars();
				StorePurchases.RequestPurchase(StoreContent.emGroup.CharacterUpgrade, Belletra.Constants.MakeId((int)InventoryItemCategory.character, (int)CurrentCharacterSelection), StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem);
			}
			else
			{
				m_tokensToSpend = tokenCount;
				UnlockState = State.SpendingTokens;
				m_tokenSpendTime = Time.realtimeSinceStartup;
			}
		}
		else if(m_tokensToSpend < tokenCount)
		{
			UnlockState = State.SpendingTokens;
			m_tokensToSpend++;
			m_tokenSpendTime = Time.realtimeSinceStartup;

			// The delay is added only while more tokens remain, so the last available token is
			// sent on the next frame.
			if(m_tokensToSpend < tokenCount)
			{
				m_tokenSpendTime += TokenSpendDelay;
			}
			RefreshUnlockProgressBars();
			StartCoroutine(DoTokenAnimation());
		}
	}
	
	/// <summary>
	/// Starts a new spending round with no pending tokens and adds the awarded count to the
	/// purchased total. The deadline gets the 0.5s delay when the remaining cost is above zero.
	/// </summary>
	void Event_OnTokensAwarded(int tokenCount, Characters.Type character)
	{
		StartCoroutine(DoTokenAnimation());
		
		m_tokensPurchased += tokenCount;
		int localCount = 0;
		
		m_tokensToSpend = localCount;
		UnlockState = State.SpendingTokens;
		m_tokenSpendTime = Time.realtimeSinceStartup;
		
		ServerCharacterState charState = CharacterManager.GetCharacterState(CurrentCharacterSelection);
		if(localCount < (charState.m_tokenCost - charState.m_currentUnlocks))
		{
			m_tokenSpendTime += TokenSpendDelay;
		}
		RefreshUnlockProgressBars();
	}
	
	/// <summary>
	/// Only a Success result resets the state and counts. Any other result leaves UnlockState as it
	/// is.
	/// </summary>
	void Event_OnStorePurchaseCompleted(StoreContent.StoreEntry thisEntry, StorePurchases.Result result)
	{
		if(result == StorePurchases.Result.Success)
		{
			UnlockState = State.Idle;
			m_tokensPurchased = 0;
			m_tokensToSpend = 0;
			
			RefreshUnlockProgressBars();
		}
	}
	
	IEnumerator DoTokenAnimation()
	{
		m_tokenAnimation.GetComponent<UISprite>().spriteName = Characters.PrizeIcons[(int)CurrentCharacterSelection];
		m_tokenAnimation.Play();
		while(m_tokenAnimation.isPlaying)
		{
			yield return null;
		}
		
		// The shared particle system moves under each portrait whose character matches the
		// selection, and plays there.
		ParticleSystem particles = FrontEndParticles.Instance.m_characterTokenSpend;
		
		foreach(CharacterPortrait portrait in this.transform.GetComponentsInChildren<CharacterPortrait>())
		{
			if(portrait.Character == CurrentCharacterSelection)
			{
				particles.transform.parent = portrait.transform;
				particles.transform.localPosition = Vector3.zero;
				particles.gameObject.SetActiveRecursively(true);
				particles.Clear();
				particles.Play();
			}
		}
	}
	
	/// <summary>
	/// Returns to Idle before the redraw, so the button is no longer shown in its waiting mode. The
	/// redraw passes true, so the unlock sequence plays if the character is now unlocked.
	/// </summary>
	void Event_ServerUnlockCharacter_Succeeded(ServerPlayerState playerState)
	{
		UnlockState = State.Idle;
		RefreshUnlockProgress(true);
		m_tokensPurchased = 0;
	}
	
	void Event_ServerUnlockCharacter_Failed(ServerInterface.StatusCode statusCode)
	{
		UnlockState = State.Idle;
		Debug.Log("Character unlocking failed");
		m_tokensPurchased = 0;
	}
}
