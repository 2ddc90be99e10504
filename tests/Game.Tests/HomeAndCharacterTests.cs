/*
 * Drives the home, character and badge pages of a scene read from scenes/menu-home.txt against a
 * ServerStandIn. Each test checks label texts, active objects and the static run-modifier state
 * after clicks and sent triggers. The constructor empties the data folder, clears
 * RunModifierStorage's item lists and the present list, and registers for ServerUnlockCharacter so
 * that unlock calls are recorded in m_unlocks. Dispose undoes the registration and puts back the
 * static social platform instance, menu flow and requested store group. Each test starts through
 * StartAtHome, or through StartAtHomeWithoutPresents, which also dismisses the two present popups
 * the login brings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The home page, the character page with its token unlock panel and the badge page in the scene
	/// the README runs (stubs/Player/scenes/menu-home.txt), after the login against the stand-in hosted
	/// here, with the mileage and the notices fetched and the notice page's button tapped to the home.
	/// </summary>
	public class HomeAndCharacterTests : IDisposable
	{
		/// <summary>
		/// Format pattern for the badge in one icon slot; {0} is the slot index, so 1 gives
		/// Menu/BadgePage/m_charaIconPos[1]/Badge(Clone).
		/// </summary>
		private const string Badge = "Menu/BadgePage/m_charaIconPos[{0}]/Badge(Clone)";

		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own ServerStandIn,
		/// disposed in Dispose.
		/// </summary>
		private readonly ServerStandIn m_server = new ServerStandIn();
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// Each entry is {characterId, numTokens} from one ServerUnlockCharacter event, in arrival
		/// order.
		/// </summary>
		private readonly List<int[]> m_unlocks = new List<int[]>();

		public HomeAndCharacterTests()
		{
			// These lists are static and outlive the test instance; without clearing, items chosen
			// or presents left by one test would show up in the next.
			ServerStandIn.EmptyDataFolder( "GameHomeTests" );
			RunModifierStorage.SlotItem.Clear();
			RunModifierStorage.UseItemIDList.Clear();
			ServerInterface.PresentList.Clear();
			// Registering is what lets Event_ServerUnlockCharacter record unlocks; the token test
			// expects exactly one entry.
			EventDispatch.RegisterInterest( "ServerUnlockCharacter", this );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "ServerUnlockCharacter", this );
			EngineLoop.Clear();
			m_server.Dispose();
			// These statics outlive the test instance, so each is put back before the next test
			// starts.
			SocialPlatform.m_inst = null;
			MenuFlow.ResetFlow();
			RunModifierStorage.RequestedStoreGroup = StoreContent.emGroup.Illegal;
		}

		/// <summary>
		/// Records the arguments of each unlock request; the token test expects a single {300001,
		/// 3}.
		/// </summary>
		private void Event_ServerUnlockCharacter( int characterId, int numTokens )
		{
			m_unlocks.Add( new[] { characterId, numTokens } );
		}

		/// <summary>Logs in, fetches the mileage and the notices and moves to the home page, whose present popups show.</summary>
		private void StartAtHome( Action<ServerPlayerState> changeState = null )
		{
			// The path is resolved from the test assembly's base directory, so the scene file has
			// to sit in a scenes folder beside it.
			SceneBuilder.Build( SceneBuilder.ReadSceneFile( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "scenes", "menu-home.txt" ) ) );
			// Sending the two events to the Platform object makes it fetch the mileage and the
			// notices. The 30 frames after them let the replies arrive before the player state is
			// changed or the notice page is left.
			Run( "frames 60", "send Platform Event_ServerGetMileageData", "send Platform Event_ServerGetNoticeInfo", "frames 30" );
			// changeState runs after the fetches but before the home page opens, so an edit such
			// as a character's level already shows the first time the home and character pages
			// draw.
			if ( changeState != null )
			{
				changeState( ServerInterface.PlayerState );
			}
			Run( "click Menu/m_noticeInfoPage/Home", "frames 60" );
		}

		private void StartAtHomeWithoutPresents()
		{
			StartAtHome();
			// The login hands out two presents, each in its own HintPopup. OK on each, with 60
			// frames for one popup to close and the next to open, leaves the home page clear.
			Run( "send Dialogs/HintPopup Trigger_OkButton", "frames 60", "send Dialogs/HintPopup Trigger_OkButton", "frames 60" );
		}

		private void Run( params string[] commands )
		{
			foreach ( string command in commands )
			{
				m_commands.Run( command );
			}
		}

		/// <summary>
		/// Reads the UILabel text at a scene path; the path must exist and carry a UILabel.
		/// </summary>
		private static string Text( string path )
		{
			return SceneBuilder.FindPath( path ).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Uses activeInHierarchy, so a child of an inactive page counts as hidden.
		/// </summary>
		private static bool Active( string path )
		{
			return SceneBuilder.FindPath( path ).activeInHierarchy;
		}

		/// <summary>
		/// Ability lines in child order, for example { "Speed +10", "Rings +20" } with no item
		/// chosen.
		/// </summary>
		private static string[] Abilities()
		{
			return SceneBuilder.FindPath( "Menu/m_homePage/Abilities" ).GetComponentsInChildren<UILabel>().Select( label => label.text ).ToArray();
		}

		[Fact]
		public void HomeShowsTheCharacterChaoItemsAndAbilitiesAndATapSelectsAnItemForTheRun()
		{
			StartAtHomeWithoutPresents();
			Assert.Equal( " Lv.1", Text( "Menu/m_homePage/m_nameText" ) );
			Assert.Equal( "Total distance: 52340m", Text( "Menu/m_homePage/m_guideText" ) );
			Assert.NotNull( SceneBuilder.FindPath( "Menu/m_homePage/m_chaoLeaderImage" ).GetComponent<UITexture>().mainTexture );
			Assert.True( SceneBuilder.FindPath( "Menu/m_homePage/m_chaoLeaderRarity[0]" ).GetComponent<UISprite>().enabled );
			Assert.Equal( "No badge", Text( "Menu/m_homePage/Items/Item0/m_nameLabel" ) );
			Assert.Equal( "Combo", Text( "Menu/m_homePage/Items/Item1/m_nameLabel" ) );
			Assert.Equal( "300", Text( "Menu/m_homePage/Items/Item1/m_costLabel" ) );
			Assert.Equal( "num_2", SceneBuilder.FindPath( "Menu/m_homePage/Items/Item1/m_itemNum/m_spriteImage[0]" ).GetComponent<UISprite>().spriteName );
			Assert.Equal( 10, SceneBuilder.FindPath( "Menu/m_homePage/Items" ).GetComponent<MenuHomeItemList>().itemList.Count );
			Assert.Equal( new[] { "Speed +10", "Rings +20" }, Abilities() );

			// The first tap on Item2 adds item 110004 and raises Rings from +20 to +30. The second
			// tap removes it, leaving SlotItem empty and the abilities as before.
			Run( "click Menu/m_homePage/Items/Item2/Button", "frames 5" );
			Assert.Equal( new[] { 110004 }, RunModifierStorage.UseItemIDList );
			Assert.Equal( new[] { "Speed +10", "Rings +30" }, Abilities() );
			Run( "click Menu/m_homePage/Items/Item2/Button", "frames 5" );
			Assert.Empty( RunModifierStorage.SlotItem );
			Assert.Equal( new[] { "Speed +10", "Rings +20" }, Abilities() );
		}

		[Fact]
		public void EachPresentOfTheLoginShowsItsPopupInTurnClosedByOkOrClose()
		{
			StartAtHome();
			Assert.True( Active( "Dialogs/HintPopup" ) );
			Assert.Equal( "x500", Text( "Dialogs/HintPopup/m_itemNum" ) );

			// Close, like OK, dismisses the first present (x500) and brings up the next (x3). OK
			// on that last one hides the popup and empties PresentList.
			Run( "send Dialogs/HintPopup Trigger_CloseButton", "frames 60" );
			Assert.True( Active( "Dialogs/HintPopup" ) );
			Assert.Equal( "x3", Text( "Dialogs/HintPopup/m_itemNum" ) );
			Run( "send Dialogs/HintPopup Trigger_OkButton", "frames 60" );
			Assert.False( Active( "Dialogs/HintPopup" ) );
			Assert.Empty( ServerInterface.PresentList );
		}

		[Fact]
		public void StartGameBuysTheChosenItemsAndTapsTheStartTriggerOrShowsTooFewRings()
		{
			StartAtHomeWithoutPresents();
			// Four chosen items cost more rings than the player holds, so Start shows the
			// too-few-rings prompt. Closing it leaves no store group requested and the start page
			// unshown.
			Run( "click Menu/m_homePage/Items/Item2/Button", "click Menu/m_homePage/Items/Item3/Button", "click Menu/m_homePage/Items/Item4/Button",
				"click Menu/m_homePage/Items/Item5/Button", "click Menu/m_homePage/Start", "frames 30" );
			Assert.Equal( "Not enough rings. Buy some?", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Run( "send Dialogs/MessagePopup Trigger_CloseButton", "frames 30" );
			Assert.Equal( StoreContent.emGroup.Illegal, RunModifierStorage.RequestedStoreGroup );
			Assert.False( Active( "Menu/StartPage" ) );

			// Tapping Item4 and Item5 again deselects them. Only Item2 and Item3 (ids 110004 and
			// 110005) stay chosen, and Start now moves to the start page.
			Run( "click Menu/m_homePage/Items/Item4/Button",
				"click Menu/m_homePage/Items/Item5/Button", "click Menu/m_homePage/Start", "frames 30" );
			Assert.Equal( 900, StoreContent.GetStoreEntry( StoreContent.emGroup.PlayGame ).numCost );
			Assert.Equal( new[] { 110004, 110005 }, RunModifierStorage.UseItemIDList );
			Assert.True( Active( "Menu/StartPage" ) );
			Assert.False( Active( "Menu/m_homePage" ) );
		}

		[Fact]
		public void ACharacterSelectedShowsItsDetailLevelsUpAndIsUsedThroughTheServer()
		{
			StartAtHomeWithoutPresents();
			// The character page opens on the current character at Lv.1, with cost 12, campaign
			// cost 8, and the next panel showing the Lv.3 ability.
			Run( "click Menu/m_homePage/Characters", "frames 60" );
			Assert.Equal( "Runner Lv.1", Text( "Menu/CharacterPage/m_detailPanel/m_nameText" ) );
			Assert.Equal( "12", Text( "Menu/CharacterPage/m_detailPanel/m_costText" ) );
			Assert.Equal( "8", Text( "Menu/CharacterPage/m_detailPanel/m_campaignAfterCostText" ) );
			Assert.Equal( "Speed +10", Text( "Menu/CharacterPage/m_detailPanel/m_abilityText[0]" ) );
			Assert.Equal( "Lv.3", Text( "Menu/CharacterPage/m_nextPanel/m_levelText" ) );
			Assert.Equal( "Speed +20", Text( "Menu/CharacterPage/m_nextPanel/m_detailText" ) );
			Assert.False( Active( "Menu/CharacterPage/List/Amy" ) );

			// Tails is not yet unlocked, so the page shows the unlock object and disables the use
			// button.
			Run( "click Menu/CharacterPage/List/Tails", "frames 5" );
			Assert.Equal( "Flyer", Text( "Menu/CharacterPage/m_detailPanel/m_nameText" ) );
			Assert.Equal( "20", Text( "Menu/CharacterPage/m_detailPanel/m_costText" ) );
			Assert.Equal( "Unlock this runner with tokens or red star rings.", Text( "Menu/CharacterPage/m_detailPanel/m_commentText" ) );
			Assert.True( Active( "Menu/CharacterPage/m_detailPanel/m_unlockObject" ) );
			Assert.False( SceneBuilder.FindPath( "Menu/CharacterPage/m_useButton" ).GetComponent<UIButtonMessage>().enabled );

			// Level-up on Sonic raises character index 0 to Lv.2, the shown cost to 15, and
			// reparents the unlock particle under m_character.
			Run( "click Menu/CharacterPage/List/Sonic", "frames 5", "click Menu/CharacterPage/m_detailPanel/m_lvupButton", "frames 30" );
			Assert.Equal( 2, DataMediator.GetOwnCharacterLevelByIndex( 0 ) );
			Assert.Equal( "Runner Lv.2", Text( "Menu/CharacterPage/m_detailPanel/m_nameText" ) );
			Assert.Equal( "15", Text( "Menu/CharacterPage/m_detailPanel/m_costText" ) );
			Assert.Equal( "m_character", FrontEndParticles.Instance.m_characterUnlock.transform.parent.name );

			// Level-up on Tails with too few red star rings opens the buy prompt instead. After
			// closing it, Sonic is selected again so that Use applies to him.
			Run( "click Menu/CharacterPage/List/Tails", "frames 5", "click Menu/CharacterPage/m_detailPanel/m_lvupButton", "frames 30" );
			Assert.Equal( "Not enough red star rings. Buy some?", Text( "Dialogs/MessagePopup/m_messageLabel" ) );
			Run( "send Dialogs/MessagePopup Trigger_CloseButton", "frames 30", "click Menu/CharacterPage/List/Sonic", "frames 5" );

			// Use makes Sonic the current character and returns to the home page, whose name label
			// now shows Lv.2.
			Run( "click Menu/CharacterPage/m_useButton", "frames 30" );
			Assert.Equal( Characters.Type.Sonic, CharacterManager.CurrentCharacter );
			Assert.False( Active( "Menu/CharacterPage" ) );
			Assert.True( Active( "Menu/m_homePage" ) );
			Assert.Equal( " Lv.2", Text( "Menu/m_homePage/m_nameText" ) );
		}

		[Fact]
		public void TheTokenButtonBuysTokensThenSpendsTheTappedOnesInOneUnlockOfTheCharactersId()
		{
			StartAtHomeWithoutPresents();
			// Home shows a token count of 1 while Tails' progress reads 2/5, and the token button
			// first shows 20.
			Assert.Equal( "1", Text( "Menu/m_homePage/Characters/Tokens/Count" ) );
			Run( "click Menu/m_homePage/Characters", "frames 60", "click Menu/CharacterPage/List/Tails", "frames 5" );
			Assert.Equal( "2/5", Text( "Menu/CharacterPage/Tokens/m_currentUnlockProgress" ) );
			Assert.Equal( "20", Text( "Menu/CharacterPage/Tokens/m_useTokenButton/Label" ) );
			Assert.True( Active( "Menu/CharacterPage/Tokens/m_unlockPadlock" ) );

			// The first tap buys tokens: the count goes from 1 to 3 and the label becomes Use,
			// with no unlock sent yet.
			Run( "click Menu/CharacterPage/Tokens/m_useTokenButton", "frames 30" );
			Assert.Equal( "Use", Text( "Menu/CharacterPage/Tokens/m_useTokenButton/Label" ) );
			Assert.Equal( "3", Text( "Menu/CharacterPage/Tokens/m_currentTokenCount" ) );
			Assert.Empty( m_unlocks );

			// Three Use taps with no frames between them reach 5/5. The 60 frames then send one
			// unlock of character 300001 with 3 tokens, not three separate calls, and the padlock
			// gives way to the upgrade panel.
			Run( "click Menu/CharacterPage/Tokens/m_useTokenButton", "click Menu/CharacterPage/Tokens/m_useTokenButton",
				"click Menu/CharacterPage/Tokens/m_useTokenButton", "frames 60" );
			Assert.Equal( new[] { new[] { 300001, 3 } }, m_unlocks );
			Assert.True( Characters.IsCharacterUnlocked( Characters.Type.Tails ) );
			Assert.False( Active( "Menu/CharacterPage/Tokens/m_unlockPadlock" ) );
			Assert.True( Active( "Menu/CharacterPage/Tokens/m_upgradePanel" ) );
		}

		[Fact]
		public void EquipPutsABadgeInTheHomeSlotAndRemoveEmptiesIt()
		{
			StartAtHomeWithoutPresents();
			// Item0 is the badge slot; tapping it opens the badge page, which fits on one page
			// here (1/1).
			Run( "click Menu/m_homePage/Items/Item0/Button", "frames 30" );
			Assert.Equal( "1/1", Text( "Menu/BadgePage/m_pageText" ) );
			Assert.Equal( "Lv.2", Text( string.Format( Badge, 1 ) + "/m_levelLabel" ) );
			Assert.Equal( "x1", Text( string.Format( Badge, 1 ) + "/m_numLabel" ) );
			Assert.False( Active( string.Format( Badge, 3 ) + "/Button" ) );

			Run( "click " + string.Format( Badge, 1 ) + "/Button", "frames 10" );
			Assert.Equal( "Flyer Badge", Text( "Dialogs/CharaBadgePopup/m_nameLabel" ) );
			Assert.Equal( "Rings +20", Text( "Dialogs/CharaBadgePopup/m_abilityLabel[0]" ) );
			Assert.True( Active( "Dialogs/CharaBadgePopup/Equip" ) );
			// Equip and then Back return home with the Flyer Badge in Item0 at cost 250, id 140001
			// chosen, and Rings raised from +20 to +40.
			Run( "send Dialogs/CharaBadgePopup Trigger_EquipButton", "frames 30", "click Menu/BadgePage/Back", "frames 30" );
			Assert.Equal( "Flyer Badge", Text( "Menu/m_homePage/Items/Item0/m_nameLabel" ) );
			Assert.Equal( "250", Text( "Menu/m_homePage/Items/Item0/m_costLabel" ) );
			Assert.Equal( new[] { 140001 }, RunModifierStorage.UseItemIDList );
			Assert.Equal( new[] { "Speed +10", "Rings +40" }, Abilities() );

			// Reopening the same badge now offers Remove; removing it restores "No badge" and
			// empties the chosen ids.
			Run( "click Menu/m_homePage/Items/Item0/Button", "frames 30", "click " + string.Format( Badge, 1 ) + "/Button", "frames 10" );
			Assert.True( Active( "Dialogs/CharaBadgePopup/Remove" ) );
			Run( "send Dialogs/CharaBadgePopup Trigger_RemoveButton", "frames 30", "click Menu/BadgePage/Back", "frames 30" );
			Assert.Equal( "No badge", Text( "Menu/m_homePage/Items/Item0/m_nameLabel" ) );
			Assert.Empty( RunModifierStorage.UseItemIDList );
		}

		[Fact]
		public void TheBadgeListAndItsPopupHideTheCurrentCharactersBadgeAndALockedOneWithoutLevel()
		{
			StartAtHomeWithoutPresents();
			Run( "click Menu/m_homePage/Items/Item0/Button", "frames 30" );
			// Of slots 0 to 2, only slot 1 has its collider on and its image drawn white; slots 0
			// and 2 are grey.
			for ( int i = 0; i < 3; ++i )
			{
				string badge = string.Format( Badge, i );
				Assert.Equal( i == 1, SceneBuilder.FindPath( badge + "/Button" ).GetComponent<BoxCollider>().enabled );
				Assert.Equal( i == 1 ? Color.white : Color.grey, SceneBuilder.FindPath( badge + "/m_image" ).GetComponent<UITexture>().color );
			}
			// Expected single visible popup button per slot: slots 0 and 2 (the current
			// character's badge and a locked one) show only Ok, and slot 1 shows Equip.
			string[] shown = { "Ok", "Equip", "Ok" };
			for ( int i = 0; i < 3; ++i )
			{
				// Trigger_SelectButton is sent to the badge itself, so the popup opens even for
				// the slots whose button collider is off.
				Run( "send " + string.Format( Badge, i ) + " Trigger_SelectButton", "frames 10" );
				Assert.Equal( new[] { shown[i] }, new[] { "Ok", "Equip", "Remove" }.Where( button => Active( "Dialogs/CharaBadgePopup/" + button ) ).ToArray() );
				Run( "send Dialogs/CharaBadgePopup Trigger_CloseButton", "frames 30" );
			}
		}

		[Fact]
		public void TheNextAbilityGaugeRunsFromTheLastAbilityGotAndIsFullAtTheTopLevel()
		{
			// Level 2 is set before the home page opens, so the next panel targets Lv.3 and the
			// gauge scale reads 100.
			StartAtHome( state => state.m_characterStates[0].Level = 2 );
			Run( "click Menu/m_homePage/Characters", "frames 60" );
			Assert.Equal( "Lv.3", Text( "Menu/CharacterPage/m_nextPanel/m_levelText" ) );
			Assert.Equal( 100f, SceneBuilder.FindPath( "Menu/CharacterPage/m_nextPanel/m_progressGauge" ).transform.localScale.x );

			// Setting the level to 5 in the player state and reselecting Sonic shows Lv.Max. The
			// next panel then shows the Lv.5 ability and the gauge is full at 200.
			ServerInterface.PlayerState.m_characterStates[0].Level = 5;
			Run( "click Menu/CharacterPage/List/Sonic", "frames 5" );
			Assert.Equal( "Runner Lv.Max", Text( "Menu/CharacterPage/m_detailPanel/m_nameText" ) );
			Assert.Equal( "Lv.5", Text( "Menu/CharacterPage/m_nextPanel/m_levelText" ) );
			Assert.Equal( "Speed +30", Text( "Menu/CharacterPage/m_nextPanel/m_detailText" ) );
			Assert.Equal( 200f, SceneBuilder.FindPath( "Menu/CharacterPage/m_nextPanel/m_progressGauge" ).transform.localScale.x );
		}
	}
}
