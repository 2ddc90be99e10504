/*
 * Checks popup dialogs one at a time. Each test calls Start to create a ServerStandIn over a data
 * folder and to build the shared services plus its own popup paths, then drives the popup with
 * commands, sends and frame waits, and asserts on label texts and visibility. Two EventDispatch
 * registrations collect purchase results and completed tutorial ids into lists that the tests
 * read. Several classes keep static state, so Dispose unregisters the events and resets each
 * static the tests touch, keeping one test's state out of the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The popups of the dialog stack, the review, the star ring rewards, the item slot and the settings
	/// page, each in a scene of its own as the README builds it, against the stand-in.
	/// </summary>
	public class PopupTests : IDisposable
	{
		// The services that load pictures and watch the requests, and the dialog stack.
		private static readonly string[] BaseScene =
		{
			"Boot=BelletraComponents", "Watcher=CommunicationErrorWatcher", "!ErrorDialog=ErrorDialogProperties,GuiTrigger",
			"ErrorDialog:m_guiTrigger=ErrorDialog", "Watcher:m_dialogProperties=ErrorDialog", "ErrorDialog/Message=UILabel",
			"ErrorDialog:m_messageLabel=ErrorDialog/Message", "Server=ServerInterface,GameServerTest", "Global State=LanguageStrings",
			"Login=MenuLoginManager,PlugInController,MenuServerLogin", "!Login/Page=GuiTrigger", "Login:m_loginPage=Login/Page", "Dialogs=DialogStack"
		};

		/// <summary>
		/// Both review tests build this list: the tutorial system, the review trigger, and the
		/// message, reward and server info dialogs.
		/// </summary>
		private static readonly string[] ReviewScene =
		{
			"Tutorial=MenuTutorialSystem", "Review=PopupReview", "!Dialogs/MessagePopup=GuiTrigger,PopupMessage", "!Dialogs/RewardPopup=GuiTrigger,PopupReward",
			"Dialogs/RewardPopup/Label=UILabel", "Dialogs/RewardPopup:m_label=Dialogs/RewardPopup/Label", "!Dialogs/ServerInfo=GuiTrigger"
		};

		/// <summary>
		/// TextWriter.Null discards whatever the commands write.
		/// </summary>
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private readonly List<StorePurchases.Result> m_results = new List<StorePurchases.Result>();
		private readonly List<int> m_tutorialsCompleted = new List<int>();
		private readonly List<MenuItemInfo> m_selected = new List<MenuItemInfo>();
		/// <summary>
		/// Assigned only in Start; every test here calls Start, and Dispose relies on that.
		/// </summary>
		private ServerStandIn m_server;

		public PopupTests()
		{
			ServerStandIn.DataFolderWithStrings( "GameTests-popups" );
			// Registered in the constructor, before any scene exists, so purchases and tutorial
			// completions made during a test are recorded from the start.
			EventDispatch.RegisterInterest( "OnStorePurchaseCompleted", this );
			EventDispatch.RegisterInterest( "ServerSetTutorialComplete", this );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "OnStorePurchaseCompleted", this );
			EventDispatch.UnregisterInterest( "ServerSetTutorialComplete", this );
			EngineLoop.Clear();
			m_server.Dispose();
			// The social platform instance, slot items, tutorial state, error button block, time
			// scale and audio switches are static; the settings test turns the audio off, so they
			// are all put back here.
			SocialPlatform.m_inst = null;
			RunModifierStorage.SlotItem.Clear();
			ServerInterface.TutorialState.Clear();
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			TimeScaler.SystemScale = 1.0f;
			Audio.SFXEnabled = Audio.MusicEnabled = true;
		}

		private void Event_OnStorePurchaseCompleted( StoreContent.StoreEntry entry, StorePurchases.Result result )
		{
			// Only the result is kept; the sale test compares the whole list.
			m_results.Add( result );
		}

		private void Event_ServerSetTutorialComplete( int tutorialId )
		{
			// The review test expects exactly one id here, 22.
			m_tutorialsCompleted.Add( tutorialId );
		}

		private void Start( string dataPath, params string[] scene )
		{
			// dataPath goes to ServerStandIn as given; it is null unless a test has copied and
			// edited its own folder.
			m_server = new ServerStandIn( dataPath );
			SceneBuilder.Build( BaseScene.Concat( scene ) );
			// Two frames let the built objects start before the test sends anything to them.
			m_commands.Run( "frames 2" );
		}

		private static string Text( string path )
		{
			// A path without a UILabel makes this throw rather than return an empty text.
			return SceneBuilder.FindPath( path ).GetComponent<UILabel>().text;
		}

		private static bool Shown( string path )
		{
			return SceneBuilder.FindPath( path ).activeInHierarchy;
		}

		[Fact]
		public void HintOpensUnderItsTypeWithItsItemAndClosesWithOk()
		{
			Start( null, "!Dialogs/HintPopup=GuiTrigger,PopupHint" );
			PopupHint hint = PopupBase.Create<PopupHint>( DialogStack.Type.HintPopup );
			// The content is the message, item id 910000 and count 5; the count shows as "x5".
			hint.SetContent( "Red star rings buy spins.", 910000, 5 );
			// The item count label fills after the popup has loaded, so the test waits for it
			// before asserting.
			ServerStandIn.RunUntil( () => Text( "Dialogs/HintPopup/m_itemNum" ) != "" );
			Assert.True( Shown( "Dialogs/HintPopup/m_itemInfo" ) );
			Assert.Equal( "Red star rings buy spins.", Text( "Dialogs/HintPopup/m_messageLabel" ) );
			Assert.Equal( "x5", Text( "Dialogs/HintPopup/m_itemNum" ) );
			Assert.False( Shown( "Dialogs/HintPopup/m_BackButton" ) );

			m_commands.Run( "send Dialogs/HintPopup Trigger_OkButton" );
			m_commands.Run( "frames 20" );
			Assert.False( Shown( "Dialogs/HintPopup" ) );
		}

		[Fact]
		public void SaleShowsTheItemOfTheResultsReplyAndBuyPurchasesItsEntryOnceClosed()
		{
			Start( null, "!Dialogs/SpecialSalePopup=GuiTrigger,PopupSpecialSale" );
			// The results post's reply carries the sale item; waiting for a positive id ensures
			// SpecialSaleItem is filled before SetContent reads it.
			m_commands.Run( "press Post Results" );
			ServerStandIn.RunUntil( () => ServerInterface.SpecialSaleItem.m_itemId > 0 );
			PopupSpecialSale sale = PopupBase.Create<PopupSpecialSale>( DialogStack.Type.SpecialSalePopup );
			sale.SetContent( ServerInterface.SpecialSaleItem );
			ServerStandIn.RunUntil( () => Text( "Dialogs/SpecialSalePopup/m_num" ) != "" );
			Assert.Equal( "x10", Text( "Dialogs/SpecialSalePopup/m_num" ) );
			Assert.Equal( "$0.99", Text( "Dialogs/SpecialSalePopup/m_price" ) );
			Assert.Equal( "+20%", Text( "Dialogs/SpecialSalePopup/m_numBegin" ) );

			m_commands.Run( "send Dialogs/SpecialSalePopup Trigger_BuyButton" );
			// Buy closes the popup first and the purchase then reports a result; this test expects
			// Failed and entry 910010.
			ServerStandIn.RunUntil( () => m_results.Count > 0 );
			Assert.False( Shown( "Dialogs/SpecialSalePopup" ) );
			Assert.Equal( new[] { StorePurchases.Result.Failed }, m_results.ToArray() );
			Assert.Equal( 910010, PopupSpecialSale.storeEntry.storeItemId );
		}

		[Fact]
		public void EnergyBoostPopupShowsTheRingBoostThenTurnsToTheScoreBoost()
		{
			Start( null, "!Dialogs/EnergyBoostPopup=GuiTrigger,PopupEnergyBoost" );
			m_commands.Run( "send Server Event_ServerGetEnergyBoostList" );
			// Waiting for the score entry makes SetContent read a list that is already in.
			ServerStandIn.RunUntil( () => ServerInterface.EnergyBoostState.Get( Belletra.Constants.EnergyBoost.emType.Score ) != null );
			PopupBase.Create<PopupEnergyBoost>( DialogStack.Type.EnergyBoostPopup ).SetContent( ServerInterface.EnergyBoostState );
			m_commands.Run( "frames 2" );
			Assert.True( Shown( "Dialogs/EnergyBoostPopup/m_ringGroup" ) );
			Assert.False( Shown( "Dialogs/EnergyBoostPopup/m_chance" ) );
			Assert.Equal( "Boost your Rings x2!", Text( "Dialogs/EnergyBoostPopup/m_ringText" ) );

			// After 60 more frames the popup has switched from the ring boost to the score boost
			// and shows the chance label.
			m_commands.Run( "frames 60" );
			Assert.True( Shown( "Dialogs/EnergyBoostPopup/m_scoreGroup" ) );
			Assert.False( Shown( "Dialogs/EnergyBoostPopup/m_ringGroup" ) );
			Assert.True( Shown( "Dialogs/EnergyBoostPopup/m_chance" ) );
			Assert.Equal( "Boost your Score x2!", Text( "Dialogs/EnergyBoostPopup/m_scoreText" ) );
		}

		[Fact]
		public void ReviewSendsTheNoticeMarksItsTutorialAndShowsEachPresent()
		{
			Start( null, ReviewScene );
			// Tutorial 22 is added as not complete, so the review's OK has a tutorial to mark,
			// which m_tutorialsCompleted then records.
			ServerInterface.TutorialState.Add( new ServerTutorialData { id = 22, isComplete = false } );
			m_commands.Run( "send Review CreatePopup" );
			Assert.Equal( "Enjoying the game? Please write a review.", Text( "Dialogs/MessagePopup/m_messageLabel" ) );

			m_commands.Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			ServerStandIn.RunUntil( () => Text( "Dialogs/RewardPopup/Label" ) != "" );
			Assert.Equal( "You got Red Star Rings x5.", Text( "Dialogs/RewardPopup/Label" ) );
			Assert.Equal( new[] { 22 }, m_tutorialsCompleted.ToArray() );
			m_commands.Run( "send Dialogs/RewardPopup Trigger_OkButton" );
			m_commands.Run( "frames 20" );
			Assert.False( Shown( "Dialogs/RewardPopup" ) );
		}

		[Fact]
		public void RefusedReviewNoticeEndsTheWaitWithNoPresent()
		{
			// A copy keeps the overwritten reply below within this test's folder.
			string data = ServerStandIn.CopyData( "GameTests-review" );
			// A non-zero status code refuses the review notice; the test expects the error dialog,
			// no reward, and the server info dialog hidden again.
			File.WriteAllText( Path.Combine( data, "action/Player/sendReviewNotice.json" ), "{ \"statusCode\": 1 }" );
			Start( data, ReviewScene );
			m_commands.Run( "send Review CreatePopup" );
			m_commands.Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			m_commands.Run( "frames 60" );
			Assert.False( DialogStack.GetDialogTrigger( DialogStack.Type.ServerInfo ).Visible );
			Assert.False( Shown( "Dialogs/RewardPopup" ) );
			Assert.True( Shown( "ErrorDialog" ) );
		}

		[Fact]
		public void ReturningRewardShowsOnTheFirstShowingOnly()
		{
			Start( null, "!Dialogs/MessagePopup=GuiTrigger,PopupMessage", "!Welcome=MenuStarRingRewardDisplay", "Rewards=MenuStarRingsRewardsDialogsPanel" );
			GameObject welcome = SceneBuilder.FindPath( "Welcome" );
			// Activating Welcome shows the returning reward message the first time.
			welcome.SetActive( true );
			m_commands.Run( "frames 2" );
			Assert.Equal( "Welcome back! Here are red star rings for you.", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			m_commands.Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			m_commands.Run( "frames 20" );

			// Deactivating and reactivating must not show the message again; only
			// Trigger_ShowNextDialog on the rewards panel brings the popup back.
			welcome.SetActive( false );
			welcome.SetActive( true );
			m_commands.Run( "frames 2" );
			Assert.False( Shown( "Dialogs/MessagePopup" ) );
			m_commands.Run( "send Rewards Trigger_ShowNextDialog" );
			Assert.True( Shown( "Dialogs/MessagePopup" ) );
		}

		[Fact]
		public void SettingsSwitchesTurnTheirValuesOffAndTheRecordShowsTheLastRun()
		{
			Start( null, "State=GameState", "State:m_startMode=Game", "Param=SettingParam", "!Dialogs/RecordPopup=GuiTrigger,PopupRecord", "!Settings=MenuSettingWindow" );
			PropertyStore.Load();
			m_commands.Run( "send Server Event_ServerRetrievePlayerState" );
			m_commands.Run( "frames 30" );
			// Settings open after the state reply has been in for 30 frames; talk reads "On", and
			// touching each of the three buttons once turns SE, BGM and talk off.
			m_commands.Run( "send Settings SetActive True" );
			Assert.Equal( "On", Text( "Settings/m_buttonTalk/m_buttonText" ) );
			foreach ( string button in new[] { "m_buttonSe", "m_buttonBgm", "m_buttonTalk" } )
			{
				m_commands.Run( "send Settings/" + button + " Trigger_TouchAction" );
			}
			Assert.Equal( "Off", Text( "Settings/m_buttonTalk/m_buttonText" ) );
			Assert.False( Audio.SFXEnabled || Audio.MusicEnabled || SettingParam.Instance.talkFlag );

			// The run, with no energy boost, banks 120 rings, 150 with the chao's 25%, and beats 12 enemies.
			m_commands.Run( "call RingStorage set_EnergyBoost 1000" );
			m_commands.Run( "call RingStorage AddBankedRings Field 120" );
			m_commands.Run( "call PlayRatingScore set_DestroyEnemy 12" );
			m_commands.Run( "call GameState RequestGameOver false false" );
			m_commands.Run( "send Settings Trigger_RecordButton" );
			m_commands.Run( "frames 20" );
			// Index 2 of m_OnePlayValue holds the banked rings and index 4 the enemies beaten.
			Assert.Equal( "150", Text( "Dialogs/RecordPopup/m_OnePlayValue[2]" ) );
			Assert.Equal( "12", Text( "Dialogs/RecordPopup/m_OnePlayValue[4]" ) );
		}

		[Fact]
		public void SlotTapSelectsItAndTheStorageCountsTheCostOfItemsNotHeld()
		{
			// Magnet's count is a NumImage with one digit sprite named by num_{0}, so a count of 3
			// shows as "num_3".
			Start( null, "Magnet=MenuItemInfo", "Magnet/Count=NumImage", "Magnet:m_itemNum=Magnet/Count", "Magnet/Count:m_spriteImage[0]=",
				"Magnet/Count:m_spriteNameFormat=num_{0}", "Speed=MenuItemInfo" );
			m_commands.Run( "send Server Event_ServerRetrievePlayerState" );
			// Waits until the player state holds three of item 120000, the count Magnet is given.
			ServerStandIn.RunUntil( () => ServerInterface.PlayerState.GetNumItemById( 120000 ) == 3 );
			// Mirrors each slot's selection into RunModifierStorage.SlotItem, which TotalCost
			// reads.
			MenuItemInfo.OnSelect select = info => { if ( info.IsSelected ) { RunModifierStorage.SlotItem.Add( info ); } else { RunModifierStorage.SlotItem.Remove( info ); } };
			// The second slot shares the first one's labels, as the scene fills its fields by name;
			// the first slot is set up last and tapped last.
			SceneBuilder.FindPath( "Speed" ).GetComponent<MenuItemInfo>().Init( select, 120002, 0, 500 );
			// Arguments: the callback, item id, count held and cost, so Magnet is held three times
			// at 300 and Speed not at all at 500.
			SceneBuilder.FindPath( "Magnet" ).GetComponent<MenuItemInfo>().Init( select, 120000, 3, 300 );
			m_commands.Run( "frames 30" );
			Assert.Equal( "Magnet", Text( "Magnet/m_nameLabel" ) );
			Assert.Equal( "300", Text( "Magnet/m_costLabel" ) );
			Assert.Equal( "num_3", SceneBuilder.FindPath( "Magnet/Count/m_spriteImage[0]" ).GetComponent<UISprite>().spriteName );

			// Selecting Speed (none held) and Magnet (three held) counts only Speed's 500: Magnet
			// uses a held item, so its digit drops to num_2 and its cost is not added.
			m_commands.Run( "send Speed Trigger_SelectButton" );
			m_commands.Run( "send Magnet Trigger_SelectButton" );
			Assert.Equal( "frame_item_01", SceneBuilder.FindPath( "Magnet/m_selectImage" ).GetComponent<UISprite>().spriteName );
			Assert.Equal( "num_2", SceneBuilder.FindPath( "Magnet/Count/m_spriteImage[0]" ).GetComponent<UISprite>().spriteName );
			Assert.Equal( 500, RunModifierStorage.TotalCost );
			// Deselecting Speed leaves only the held Magnet, so the total falls to 0.
			m_commands.Run( "send Speed Trigger_SelectButton" );
			Assert.Equal( 0, RunModifierStorage.TotalCost );
		}
	}
}
