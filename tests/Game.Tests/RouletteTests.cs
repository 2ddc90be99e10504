/*
 * Drives the menu's item roulette and chao roulette pages from end to end. Each test calls Start
 * to copy the ServerStandIn data, optionally edit its reply files, build the scene, log in and
 * open a page. It then clicks and sends triggers through Commands and checks labels, sprites,
 * popups, ring counts and where the wheel stopped. Commit events from either wheel are caught
 * through EventDispatch into m_commits, so a test can tell whether a spin reached the server and
 * of which kind. xUnit calls Dispose after each test, and it undoes the static game state the
 * scene leaves behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The item roulette and the chao roulette, in the README's scene
	/// (stubs/Player/scenes/menu-roulette.txt) after the login and the notices, against the stand-in
	/// hosted here.
	/// </summary>
	public class RouletteTests : IDisposable
	{
		/// <summary>
		/// Climbs five folders up from the test's output folder to reach the stubs folder that
		/// holds the scene file.
		/// </summary>
		private static readonly string SceneFile = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "Player", "scenes", "menu-roulette.txt" );

		/// <summary>
		/// Output of the commands goes to TextWriter.Null, so only the scene's state shows what a
		/// command did.
		/// </summary>
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// One entry per commit event, in order. Tests compare it with exact arrays, so a second or
		/// missing commit fails them.
		/// </summary>
		private readonly List<string> m_commits = new List<string>();
		private ServerStandIn m_server;

		public RouletteTests()
		{
			// Done first, before any event interest or scene exists.
			ServerStandIn.DataFolderWithStrings( "GameRouletteTests" );
			// The more-spins hint shows once a mission; the day of the last spin.
			PlayerPrefs.DeleteKey( "RouletteHintDialog_Time" );
			PlayerPrefs.DeleteKey( "Spin_Date" );
			// Event_ServerCommitWheelSpin and Event_ServerCommitChaoWheelSpin receive these.
			// Dispose unregisters both, so a later test's events never reach this instance.
			EventDispatch.RegisterInterest( "ServerCommitWheelSpin", this );
			EventDispatch.RegisterInterest( "ServerCommitChaoWheelSpin", this );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "ServerCommitWheelSpin", this );
			EventDispatch.UnregisterInterest( "ServerCommitChaoWheelSpin", this );
			// Resets the game, clears the engine loop and stops the server before the campaign and
			// other statics below are reset. The next test then starts with no running scene and
			// no open login or error block.
			EventDispatch.GenerateEvent( "OnGameReset" );
			EngineLoop.Clear();
			m_server.Dispose();
			// The jackpot campaign a test's login gave ends.
			ServerInterface.CampaignState.RegistCampaign( new ServerCampaignData { campaignType = (int)Constants.Campaign.emType.JackPotValueBonus } );
			SocialPlatform.m_inst = null;
			MenuFlow.ResetFlow();
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Login );
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			// Brings time back to normal speed in case the scene slowed or stopped it.
			TimeScaler.SystemScale = 1.0f;
		}

		private void Event_ServerCommitWheelSpin()
		{
			m_commits.Add( "wheel" );
		}

		/// <summary>
		/// The spin type is part of the entry, so a normal spin records "chao Normal" and a red
		/// star ring spin records "chao RSR".
		/// </summary>
		private void Event_ServerCommitChaoWheelSpin( ServerConstants.ChaoSpinType type )
		{
			m_commits.Add( "chao " + type );
		}

		/// <summary>
		/// Logs in on the stand-in's data, or on a copy that the change makes, fetches the notices and
		/// shows the page through the notice page's button. Returns the copy's action folder.
		/// </summary>
		private string Start( string page, Action<string> changeData = null )
		{
			// Every test gets its own copy, so edits to reply files never reach another test.
			string data = ServerStandIn.CopyData( "GameRouletteTestsServer" );
			string action = Path.Combine( data, "action" );
			if ( changeData != null )
			{
				// The edits land before the ServerStandIn is made on the folder and before the
				// scene logs in. The login and wheel requests that follow therefore already read
				// the edited files.
				changeData( action );
			}
			m_server = new ServerStandIn( data );
			SceneBuilder.Build( SceneBuilder.ReadSceneFile( SceneFile ) );
			ServerStandIn.RunUntil( () => Active( "Menu/m_firstStartPage" ) );
			Run( "send Platform Event_ServerGetNoticeInfo" );
			ServerStandIn.RunUntil( () => Active( "Menu/m_noticeInfoPage" ) );
			// Waits ten frames on the notice page before tapping the button named after the page,
			// e.g. "Roulette" taps m_noticeInfoPage/Roulette and then waits for Menu/RoulettePage.
			Run( "frames 10", "click Menu/m_noticeInfoPage/" + page );
			Shown( "Menu/" + page + "Page" );
			Run( "frames 60" );
			// The prizes' counts show once their pictures are in.
			ServerStandIn.RunUntil( () => page != "Roulette" || Array.TrueForAll( Find( "Menu/RoulettePage" ).GetComponentsInChildren<MenuSpinItemIcon>(), prize => prize.transform.Find( "m_itemImage" ).GetComponent<UITexture>().mainTexture != null ) );
			return action;
		}

		private void Run( params string[] lines )
		{
			foreach ( string line in lines )
			{
				m_commands.Run( line );
			}
		}

		private static void Replace( string action, string file, string from, string to )
		{
			string path = Path.Combine( action, file );
			string text = File.ReadAllText( path );
			// Fails the test if the text to replace is absent, so a changed reply file cannot
			// silently leave a test running on unedited data. Every occurrence of the text is
			// replaced.
			Assert.Contains( from, text );
			File.WriteAllText( path, text.Replace( from, to ) );
		}

		private static GameObject Find( string path )
		{
			return SceneBuilder.FindPath( path );
		}

		private static bool Active( string path )
		{
			GameObject found = Find( path );
			// A path that finds nothing counts as inactive rather than throwing, which lets
			// RunUntil poll for objects that do not exist yet.
			return found != null && found.activeInHierarchy;
		}

		private static string Text( string path )
		{
			return Find( path ).GetComponent<UILabel>().text;
		}

		private static string Sprite( string path )
		{
			return Find( path ).GetComponent<UISprite>().spriteName;
		}

		private static bool Enabled( string path )
		{
			return Find( path ).GetComponent<UISprite>().enabled;
		}

		/// <summary>Runs frames until the page or dialog has moved in, when its buttons take taps.</summary>
		private static void Shown( string path )
		{
			// Looks the object up again on each poll and waits for both conditions together:
			// visible, and no longer in its transition.
			ServerStandIn.RunUntil( () => Find( path ).GetComponent<GuiTrigger>().Visible && !Find( path ).GetComponent<GuiTrigger>().Transition );
		}

		/// <summary>Runs frames until the wheel has turned and stopped and the dialog it leads to shows.</summary>
		private static void SpinUntil( string dialog )
		{
			// Stops as soon as the dialog is active, and calls RunUntil at most five times.
			for ( int i = 0; i < 5 && !Active( dialog ); ++i )
			{
				ServerStandIn.RunUntil( () => Active( dialog ) );
			}
			Shown( dialog );
		}

		/// <summary>The slot of the eight (0 at the top, then clockwise) under the pointer when the spinner stopped.</summary>
		private static int WheelSlot( string spinner )
		{
			// Subtracting z from 360 measures the angle in the other direction from the spinner's
			// z rotation. The remainder keeps it within 0 to under 360.
			float angle = ( 360.0f - Find( spinner ).transform.eulerAngles.z ) % 360.0f;
			// Adding 22.5 centres each 45-degree slot on its multiple of 45, and the final % 8
			// folds angles just under 360 back to slot 0. For example, z = 270 gives angle 90, (90
			// + 22.5) / 45 = 2.5, which gives slot 2. z = 10 gives angle 350, and 372.5 / 45 =
			// 8.27, which gives 8 % 8 = 0.
			return (int)( ( angle + 22.5f ) / 45.0f ) % 8;
		}

		[Fact]
		public void ItemRouletteDrawsTheWheelAndAFreeSpinWinsThePrizeThenTheHint()
		{
			Start( "Roulette" );

			Assert.Equal( "Land on the jackpot to win all its rings.", Text( "Menu/RoulettePage/m_guideText" ) );
			// The jackpot count and guide text come from the unedited data; the jackpot test edits
			// these and expects a different guide text and call-out.
			Assert.Equal( "52,340", Text( "Menu/RoulettePage/m_jackpotCallOut/m_jackpotCount" ) );
			Assert.Equal( "gim_roulette_frame_00", Sprite( "Menu/RoulettePage/m_jackpotCallOut/m_bgPanel[4]" ) );
			Assert.True( Active( "Menu/RoulettePage/m_jackpotCallOut/m_switchObject[0]" ) );
			// 300 rings in three digits; a roulette token glows and shows no count.
			Assert.Equal( "num_3", Sprite( "Menu/RoulettePage/m_prizes[2]/m_itemNumImage[2]/m_spriteImage[2]" ) );
			Assert.True( Enabled( "Menu/RoulettePage/m_prizes[2]/m_itemNumImage[2]/m_spriteImage[0]" ) );
			Assert.True( Enabled( "Menu/RoulettePage/m_prizes[0]/m_effectImage[0]" ) );
			Assert.False( Enabled( "Menu/RoulettePage/m_prizes[0]/m_itemNumImage[0]/m_spriteImage[0]" ) );
			Assert.False( Enabled( "Menu/RoulettePage/m_prizes[1]/m_effectImage[0]" ) );
			Assert.NotNull( Find( "Menu/RoulettePage/m_prizes[7]/m_itemImage" ).GetComponent<UITexture>().mainTexture );
			// One roulette token: the free face with its count.
			Assert.True( Active( "Menu/RoulettePage/m_button/m_freeSpin" ) );
			Assert.False( Active( "Menu/RoulettePage/m_button/m_purchaseSpin" ) );
			Assert.Equal( "Spins left: 1", Text( "Menu/RoulettePage/m_button/m_freeSpin/m_freeNumLabel" ) );

			// The free spin is paid with the roulette token, so red star rings must be the same
			// after the click.
			int redStarRings = RingStorage.TotalStarRings;
			Run( "click Menu/RoulettePage/m_button" );
			// The commit is recorded during the click itself, before the wheel has turned.
			Assert.Equal( new[] { "wheel" }, m_commits );
			Assert.Equal( redStarRings, RingStorage.TotalStarRings );
			SpinUntil( "Dialogs/RewardPopup" );
			// Slot 2 is the prize checked above as 300 rings, matching the reward text.
			Assert.Equal( 2, WheelSlot( "Menu/RoulettePage/m_spinner" ) );
			Assert.Equal( "You got Rings x300.", Text( "Dialogs/RewardPopup/Label" ) );

			// A free spin with the daily mission unfinished: the more-spins hint, then the prizes again.
			Run( "send Dialogs/RewardPopup Trigger_OkButton" );
			Shown( "Dialogs/HintPopup" );
			// The hint's label is filled in after the dialog has moved in, so the test waits for a
			// non-empty text before comparing it.
			ServerStandIn.RunUntil( () => Text( "Dialogs/HintPopup/m_messageLabel" ) != "" );
			Assert.Equal( "Finish the daily mission to get more free spins.", Text( "Dialogs/HintPopup/m_messageLabel" ) );
			Run( "send Dialogs/HintPopup Trigger_OkButton" );
			// With the one token spent, the button swaps to its paid face, which shows a cost of
			// 1.
			ServerStandIn.RunUntil( () => Active( "Menu/RoulettePage/m_button/m_purchaseSpin" ) );
			Assert.True( Active( "Menu/RoulettePage/m_button/m_purchaseSpin" ) );
			Assert.Equal( "1", Text( "Menu/RoulettePage/m_button/m_purchaseSpin/m_spinCostLabel" ) );
			Assert.False( Find( "Menu/RoulettePage/m_button" ).GetComponent<GuiButtonBlocker>().Blocked );

			// A tap on a prize tells what it is.
			Run( "send Menu/RoulettePage/m_prizes[3] Trigger_SelectIcon" );
			Shown( "Dialogs/RewardPopup" );
			Assert.Equal( "Shield: takes one hit for you.", Text( "Dialogs/RewardPopup/Label" ) );
		}

		[Fact]
		public void JackpotOfASuperWheelAsksForTheShareAndRefillsEveryPrize()
		{
			Start( "Roulette", action =>
			{
				// Moves the stop to slot 7 and the rank to 2, and changes the commit's first item.
				// The login gains a campaign whose type is 7. The guide text, the call-out's panel
				// and switch, and the red jackpot count below all follow from these edits.
				Replace( action, "Spin/getWheelOptions.json", "\"itemWon\": 2", "\"itemWon\": 7" );
				Replace( action, "Spin/getWheelOptions.json", "\"rouletteRank\": 0", "\"rouletteRank\": 2" );
				Replace( action, "Spin/commitWheelSpin.json", "\"items\": [210000", "\"items\": [120002" );
				Replace( action, "Login/login.json", "\"campaignList\": [", "\"campaignList\": [{\"campaignType\": 7, \"content\": 2, \"targetId\": 0, \"beginDate\": 1704067200, \"endDate\": 4102444800}, " );
			} );

			Assert.Equal( "Jackpot bonus: the jackpot grows faster this week.", Text( "Menu/RoulettePage/m_guideText" ) );
			Assert.Equal( "panel-jp-container", Sprite( "Menu/RoulettePage/m_jackpotCallOut/m_bgPanel[2]" ) );
			Assert.True( Active( "Menu/RoulettePage/m_jackpotCallOut/m_switchObject[2]" ) );
			Assert.False( Active( "Menu/RoulettePage/m_jackpotCallOut/m_switchObject[0]" ) );
			Assert.Equal( new Color( 1.0f, 0.3f, 0.3f, 1.0f ), Find( "Menu/RoulettePage/m_jackpotCallOut/m_jackpotCount" ).GetComponent<UILabel>().color );

			Run( "click Menu/RoulettePage/m_button" );
			SpinUntil( "Dialogs/RewardPopup" );
			// The wheel obeys the edited itemWon and stops on slot 7.
			Assert.Equal( 7, WheelSlot( "Menu/RoulettePage/m_spinner" ) );
			Assert.Equal( "Jackpot! You won the jackpot's rings.", Text( "Dialogs/RewardPopup/Label" ) );

			Run( "send Dialogs/RewardPopup Trigger_OkButton" );
			Shown( "Dialogs/MessagePopup" );
			// After the jackpot, closing the reward leads to the share question and then to the
			// hint, in that order.
			Assert.Equal( "Share this with your friends?", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Run( "send Dialogs/MessagePopup Trigger_CloseButton" );
			Shown( "Dialogs/HintPopup" );
			Run( "send Dialogs/HintPopup Trigger_OkButton", "frames 60" );
			// A token won refills every slot from the new wheel: the first is no token now.
			Assert.False( Enabled( "Menu/RoulettePage/m_prizes[0]/m_effectImage[0]" ) );
			Assert.True( Active( "Menu/RoulettePage/m_button/m_purchaseSpin" ) );
		}

		[Fact]
		public void ItemRouletteWithNoSpinsLeftSaysSoAndSendsNothing()
		{
			// With no spins remaining, the click shows the message and no commit event fires.
			Start( "Roulette", action => Replace( action, "Spin/getWheelOptions.json", "\"numRemaining\": 3", "\"numRemaining\": 0" ) );
			Run( "click Menu/RoulettePage/m_button" );
			Shown( "Dialogs/MessagePopup" );

			Assert.Equal( "No spins left today. Come back tomorrow.", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Assert.Empty( m_commits );
		}

		[Fact]
		public void ItemRouletteWithTooFewRedStarRingsOffersThemAndDoesNotSpin()
		{
			Start( "Roulette", action =>
			{
				Replace( action, "Spin/getWheelOptions.json", "\"numRouletteToken\": 1", "\"numRouletteToken\": 0" );
				// With no token and no red star rings, the paid spin cannot be afforded.
				Replace( action, "Player/getPlayerState.json", "\"numRedRings\": 20, \"numBuyRedRings\": 5", "\"numRedRings\": 0, \"numBuyRedRings\": 0" );
			} );
			// The spinner's angle before the click; an unchanged angle afterwards shows the wheel
			// never turned.
			float angle = Find( "Menu/RoulettePage/m_spinner" ).transform.eulerAngles.z;
			Run( "click Menu/RoulettePage/m_button" );
			Shown( "Dialogs/MessagePopup" );

			Assert.Equal( "Not enough red star rings. Buy some?", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Assert.Empty( m_commits );
			Assert.Equal( angle, Find( "Menu/RoulettePage/m_spinner" ).transform.eulerAngles.z );
		}

		[Theory]
		[InlineData( ServerInterface.StatusCode.NotEnoughRedStarRings, "Not enough red star rings. Buy some?" )]
		[InlineData( ServerInterface.StatusCode.ReceiveFailureMessage, null )]
		public void RefusedItemSpinStopsTheWheelWithNoPrize( ServerInterface.StatusCode status, string dialog )
		{
			Start( "Roulette", action =>
			{
				Replace( action, "Spin/getWheelOptions.json", "\"numRouletteToken\": 1", "\"numRouletteToken\": 0" );
				// The commit reply becomes a bare status code, e.g. "{ \"statusCode\": " followed
				// by the enum's number. The test expects this refusal to stop the wheel.
				File.WriteAllText( Path.Combine( action, "Spin", "commitWheelSpin.json" ), "{ \"statusCode\": " + (int)status + " }" );
			} );
			Run( "click Menu/RoulettePage/m_button" );
			// Waits, in up to five rounds of RunUntil, for RingStorage.FakeEnable to clear, which
			// the test takes as the refused spin being over.
			for ( int i = 0; i < 5 && RingStorage.FakeEnable; ++i )
			{
				ServerStandIn.RunUntil( () => !RingStorage.FakeEnable );
			}
			float angle = Find( "Menu/RoulettePage/m_spinner" ).transform.eulerAngles.z;
			// Thirty more frames must leave the angle as it was, so the wheel has stopped and is
			// not still coasting.
			Run( "frames 30" );

			Assert.Equal( angle, Find( "Menu/RoulettePage/m_spinner" ).transform.eulerAngles.z );
			Assert.False( Active( "Dialogs/RewardPopup" ) );
			// With a null dialog, as for ReceiveFailureMessage, no message popup may show at all.
			Assert.Equal( dialog != null, Active( "Dialogs/MessagePopup" ) );
			if ( dialog != null )
			{
				Assert.Equal( dialog, Text( "Dialogs/MessagePopup/m_messageLabel" ) );
				Run( "send Dialogs/MessagePopup Trigger_CloseButton", "frames 60" );
			}
			// The wheel is ready for the next spin.
			Assert.True( Active( "Menu/RoulettePage/m_button/m_purchaseSpin" ) );
			Assert.False( Find( "Menu/RoulettePage/m_button" ).GetComponent<GuiButtonBlocker>().Blocked );
			Assert.False( RingStorage.FakeEnable );
		}

		[Fact]
		public void ChaoRouletteDrawsEggsAndButtonsAndANormalSpinPaysRingsAndShowsEachPrize()
		{
			Start( "ChaoRoulette" );

			Assert.Equal( "Chao roulette campaign: spins cost less this week.", Text( "Menu/ChaoRoulettePage/m_guideText" ) );
			Assert.Equal( "egg_02", Sprite( "Menu/ChaoRoulettePage/m_prizes[0]/Egg0/m_eggImage" ) );
			Assert.Equal( "egg_00", Sprite( "Menu/ChaoRoulettePage/m_prizes[7]/Egg7/m_eggImage" ) );
			Assert.True( Enabled( "Menu/ChaoRoulettePage/m_prizes[7]/Egg7/m_rarityImage[2]" ) );
			Assert.False( Enabled( "Menu/ChaoRoulettePage/m_prizes[7]/Egg7/m_questionImage" ) );
			Assert.Equal( "icon_spegg_00", Sprite( "Menu/ChaoRoulettePage/m_eggCallOut/m_eggObject[9]" ) );
			Assert.Equal( "gim_roulette_frame_03", Sprite( "Menu/ChaoRoulettePage/m_eggCallOut/m_bgPanel[3]" ) );
			Assert.True( Active( "Menu/ChaoRoulettePage/Normal" ) );
			Assert.False( Active( "Menu/ChaoRoulettePage/Special" ) );
			Assert.True( Active( "Menu/ChaoRoulettePage/RSR" ) );
			// The normal wheel's sale price is 3, and the click below takes exactly 3 banked
			// rings.
			Assert.Equal( "3", Text( "Menu/ChaoRoulettePage/Normal/m_purchaseSpin/m_campaign/m_campaignAfterCostLabel" ) );
			Assert.Equal( "Sale!", Text( "Menu/ChaoRoulettePage/Normal/m_campaignBadge/m_campaignText" ) );
			Assert.Equal( "10", Text( "Menu/ChaoRoulettePage/RSR/m_purchaseSpin/m_campaign/m_campaignBeforeCostLabel" ) );
			// The red star ring wheel's price drops from 10 to 8, which the next test checks
			// against the red star ring balance.
			Assert.Equal( "8", Text( "Menu/ChaoRoulettePage/RSR/m_purchaseSpin/m_campaign/m_campaignAfterCostLabel" ) );
			Assert.Equal( "Red star sale!", Text( "Menu/ChaoRoulettePage/RSR/m_campaignBadge/m_campaignText" ) );

			// The rates dialog is closed and given 30 frames before the spin, so its MessagePopup
			// cannot be mistaken for the share question later.
			Run( "send Menu/ChaoRoulettePage Trigger_RateInfo" );
			Shown( "Dialogs/MessagePopup" );
			Assert.Equal( "Rates: common 70%, rare 25%, super rare 5%.", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Run( "send Dialogs/MessagePopup Trigger_OkButton", "frames 30" );

			// The normal wheel costs the campaign's rings, not red star rings.
			int rings = RingStorage.TotalBankedRings;
			int redStarRings = RingStorage.TotalStarRings;
			Run( "click Menu/ChaoRoulettePage/Normal" );
			Assert.Equal( new[] { "chao Normal" }, m_commits );
			Assert.Equal( rings - 3, RingStorage.TotalBankedRings );
			Assert.Equal( redStarRings, RingStorage.TotalStarRings );

			SpinUntil( "Dialogs/ChaoPopup" );
			// Slot 7 holds the Star Chao shown in the popup; the egg sprites above show slot 7
			// with a rarity image and no question mark.
			Assert.Equal( 7, WheelSlot( "Menu/ChaoRoulettePage/m_spinner" ) );
			Assert.Equal( "Star Chao", Text( "Dialogs/ChaoPopup/m_nameLabel" ) );
			Assert.Equal( "Lv.3", Text( "Dialogs/ChaoPopup/m_levelLabel" ) );
			Run( "send Dialogs/ChaoPopup Trigger_BackButton" );
			// Rarity 2: the share, then the special egg and the item thrown in.
			Shown( "Dialogs/MessagePopup" );
			Assert.Equal( "Share this with your friends?", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Run( "send Dialogs/MessagePopup Trigger_CloseButton" );
			Shown( "Dialogs/RewardPopup" );
			Assert.Equal( "You got Platinum Token x1.", Text( "Dialogs/RewardPopup/Label" ) );
			Run( "send Dialogs/RewardPopup Trigger_OkButton", "frames 30" );
			Shown( "Dialogs/RewardPopup" );
			Assert.Equal( "You got Magnet x1.", Text( "Dialogs/RewardPopup/Label" ) );
			Run( "send Dialogs/RewardPopup Trigger_OkButton", "frames 60" );

			Assert.False( Find( "Menu/ChaoRoulettePage/Normal" ).GetComponent<GuiButtonBlocker>().Blocked );
			Assert.False( RingStorage.FakeEnable );
			// The balance is checked in absolute terms after all the popups, so any ring prize or
			// refund from the spin would change it.
			Assert.Equal( 1497, RingStorage.TotalBankedRings );
		}

		[Fact]
		public void RedStarRingChaoSpinPaysItsCampaignPriceAndARefusalStopsTheWheelWithItsDialogOnly()
		{
			string action = Start( "ChaoRoulette" );
			int redStarRings = RingStorage.TotalStarRings;
			Run( "click Menu/ChaoRoulettePage/RSR" );
			Assert.Equal( new[] { "chao RSR" }, m_commits );
			// The red star ring spin takes the campaign price of 8 from red star rings at the
			// click.
			Assert.Equal( redStarRings - 8, RingStorage.TotalStarRings );
			// The red star ring wheel shows question-mark eggs.
			Assert.True( Enabled( "Menu/ChaoRoulettePage/m_prizes[0]/Egg0/m_questionImage" ) );
			Assert.Equal( "gim_roulette_frame_05", Sprite( "Menu/ChaoRoulettePage/m_eggCallOut/m_bgPanel[3]" ) );
			SpinUntil( "Dialogs/ChaoPopup" );
			Run( "send Dialogs/ChaoPopup Trigger_BackButton" );
			Shown( "Dialogs/MessagePopup" );
			Run( "send Dialogs/MessagePopup Trigger_CloseButton" );
			Shown( "Dialogs/RewardPopup" );
			Run( "send Dialogs/RewardPopup Trigger_OkButton", "frames 30" );
			Shown( "Dialogs/RewardPopup" );
			Run( "send Dialogs/RewardPopup Trigger_OkButton", "frames 60" );

			// Refused for too few red star rings: the wheel stops, offers them, and shows no prize
			// of the spin before.
			File.WriteAllText( Path.Combine( action, "Chao", "commitChaoWheelSpin.json" ), "{ \"statusCode\": 12 }" );
			Run( "click Menu/ChaoRoulettePage/RSR" );
			// The refusal shows its message only after the wheel has turned, so SpinUntil waits
			// for the message rather than a prize.
			SpinUntil( "Dialogs/MessagePopup" );
			Assert.Equal( "Not enough red star rings. Buy some?", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Run( "send Dialogs/MessagePopup Trigger_CloseButton", "frames 60" );
			// None of the first spin's prize dialogs may come back after the refusal.
			Assert.False( Active( "Dialogs/RewardPopup" ) );
			Assert.False( Active( "Dialogs/ChaoPopup" ) );
			Assert.False( Find( "Menu/ChaoRoulettePage/RSR" ).GetComponent<GuiButtonBlocker>().Blocked );
		}

		[Theory]
		[InlineData( true, "Every chao is at its top level, so the chao roulette has nothing to give." )]
		[InlineData( false, "The chao roulette has no chao to give right now." )]
		public void ChaoRouletteThatCannotSpinSaysWhetherEveryChaoIsAtItsTopLevel( bool allMax, string message )
		{
			Start( "ChaoRoulette", action =>
			{
				// Marks the chao wheel as not valid, so the Normal button shows a message instead
				// of spinning.
				Replace( action, "Chao/getChaoWheelOptions.json", "\"isValid\": true, \"numSpecialEgg\"", "\"isValid\": false, \"numSpecialEgg\"" );
				if ( allMax )
				{
					string state = Path.Combine( action, "Player", "getPlayerState.json" );
					// Every chao entry whose status is 0 or 1 gets status 2. The test expects the
					// top-level message then, and the plain message when the statuses are left as
					// they are.
					File.WriteAllText( state, System.Text.RegularExpressions.Regex.Replace( File.ReadAllText( state ), "\"status\": [01], \"rarity\"", "\"status\": 2, \"rarity\"" ) );
				}
			} );
			Run( "click Menu/ChaoRoulettePage/Normal" );
			Shown( "Dialogs/MessagePopup" );

			Assert.Equal( message, Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Assert.Empty( m_commits );
		}
	}
}
