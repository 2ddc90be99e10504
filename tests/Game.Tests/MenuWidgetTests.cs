/*
 * Checks three menu widgets, each in a small scene built by its test. GuiListTransition slides and
 * fades a list after a panel reset and raises OnListTransitionFinished, counted here by an Event_
 * handler. MenuSaleBadge labels follow the campaigns received at login. MenuCost and
 * DigitProperties choose labels and sprites from a value.
 */
using System;
using System.IO;
using System.Reflection;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The common menu widgets in the README's scenes: the list transition, the sale badges from the
	/// login's campaigns, a cost and the digits.
	/// </summary>
	public class MenuWidgetTests : IDisposable
	{
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// Counts OnListTransitionFinished events; asserting exactly one after the transition
		/// catches an event raised on every frame.
		/// </summary>
		private int m_finished;

		public MenuWidgetTests()
		{
			// Points saved data at a temporary folder, so the components under test write nowhere
			// else.
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests" );
			EventDispatch.RegisterInterest( "OnListTransitionFinished", this );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "OnListTransitionFinished", this );
			EngineLoop.Clear();
		}

		private void Event_OnListTransitionFinished()
		{
			++m_finished;
		}

		private static T Find<T>( string path ) where T : Component
		{
			return SceneBuilder.FindPath( path ).GetComponent<T>();
		}

		[Fact]
		public void AResetListSlidesUpAndFadesInThenRaisesItsEventOnce()
		{
			// The list is clipped to 0,-100 at 400 by 300 and holds a vertical grid of two
			// 100-high rows, so the settled cell height to compare against is 100.
			SceneBuilder.Build( new[] { "List=UIPanel,UIDraggablePanel,GuiListTransition", "List:clipRange=0,-100,400,300", "List/Grid=UIGrid",
				"List/Grid:arrangement=Vertical", "List/Grid:cellHeight=100", "List/Grid/Row1=UISprite", "List/Grid/Row2=UISprite" } );
			EngineLoop.RunFrame();
			m_commands.Run( "send List Event_OnPanelResetPosition" );
			// Ten frames in, the transition is midway: alpha is strictly between 0.51 and 0.99,
			// the panel sits below -100, the rows are stretched past 100, and no finish event has
			// been raised yet.
			m_commands.Run( "frames 10" );
			UIPanel panel = Find<UIPanel>( "List" );
			Assert.InRange( panel.alpha, 0.51f, 0.99f );
			Assert.True( panel.transform.localPosition.y < -100f );
			Assert.True( Find<UIGrid>( "List/Grid" ).cellHeight > 100f );
			Assert.Equal( 0, m_finished );

			// Thirty more frames finish it: full alpha, the original cell height restored, and
			// exactly one finish event.
			m_commands.Run( "frames 30" );
			Assert.Equal( 1f, panel.alpha );
			Assert.Equal( 100f, Find<UIGrid>( "List/Grid" ).cellHeight );
			Assert.Equal( 1, m_finished );
		}

		[Fact]
		public void ASaleBadgeShowsWhileACampaignOfItsKindAndCharacterIsInSession()
		{
			// Sale watches ChaoRouletteCost for any character; Chara and Other watch
			// CharacterUpgradeCost for characters 300000 and 300001.
			SceneBuilder.Build( new[] { "Boot=BelletraComponents", "Server=ServerInterface",
				"Sale=MenuSaleBadge", "Sale:m_campaignId=ChaoRouletteCost", "Sale/m_textLabel=UILabel",
				"Chara=MenuSaleBadge", "Chara:m_campaignId=CharacterUpgradeCost", "Chara:m_charaId=300000", "Chara/m_textLabel=UILabel",
				"Other=MenuSaleBadge", "Other:m_campaignId=CharacterUpgradeCost", "Other:m_charaId=300001", "Other/m_textLabel=UILabel" } );
			ServerInterface.CampaignState.RegistCampaign( new ServerCampaignData { campaignType = (int)Constants.Campaign.emType.ChaoRouletteCost } );
			// A campaign registered locally with only its type set leaves the badge label hidden.
			m_commands.Run( "frames 2" );
			Assert.False( SceneBuilder.FindPath( "Sale/m_textLabel" ).activeSelf );

			// The server only needs to answer the login; it is disposed before the frames that
			// update the badges.
			using ( new ServerStandIn() )
			{
				m_commands.Run( "send Server Event_ServerLogin line-1 alt-1 token-1 guest-1" );
				ServerStandIn.RunUntil( () => ServerInterface.CampaignState.InSession( Constants.Campaign.emType.ChaoRouletteCost ) );
			}
			m_commands.Run( "frames 2" );
			// After the login's campaigns arrive, the chao sale and character 300000 badges show,
			// while the 300001 badge stays hidden.
			Assert.True( SceneBuilder.FindPath( "Sale/m_textLabel" ).activeSelf );
			Assert.True( SceneBuilder.FindPath( "Chara/m_textLabel" ).activeSelf );
			Assert.False( SceneBuilder.FindPath( "Other/m_textLabel" ).activeSelf );
		}

		[Fact]
		public void ACostIsFreeForNothingWithOneIconAndDigitsSkipAMissingSprite()
		{
			SceneBuilder.Build( new[] { "Cost=MenuCost", "Cost/m_costLabel=UILabel", "Cost/m_freeLabel=UILabel", "Cost/m_ringImage=UISprite",
				"Cost/m_rsrImage=UISprite", "Digits=DigitProperties", "Digits:mDigits[2]=" } );
			EngineLoop.RunFrame();
			// A cost of 5 in RSR shows the number with exactly one icon, the RSR one.
			m_commands.Run( "send Cost SetContent 5 RSR" );
			Assert.Equal( "5", Find<UILabel>( "Cost/m_costLabel" ).text );
			Assert.False( Find<UILabel>( "Cost/m_freeLabel" ).enabled );
			Assert.False( Find<UISprite>( "Cost/m_ringImage" ).enabled );
			Assert.True( Find<UISprite>( "Cost/m_rsrImage" ).enabled );
			// A zero cost swaps the number for the free label and hides the currency icon.
			m_commands.Run( "send Cost SetContent 0 RSR" );
			Assert.False( Find<UILabel>( "Cost/m_costLabel" ).enabled );
			Assert.True( Find<UILabel>( "Cost/m_freeLabel" ).enabled );
			Assert.False( Find<UISprite>( "Cost/m_rsrImage" ).enabled );

			// FieldInfo.GetValue returns the component's own array reference, so writing into this
			// array changes the sprites DigitProperties uses.
			UISprite[] digits = (UISprite[])typeof( DigitProperties ).GetField( "mDigits", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( Find<DigitProperties>( "Digits" ) );
			UISprite hundreds = digits[2];
			// With the tens sprite removed, setting 305 must still fill the ones slot with 5 and
			// the hundreds slot with 3, skipping the empty slot without failing.
			digits[1] = null;
			Find<DigitProperties>( "Digits" ).Value = 305;
			Assert.Equal( "fig_item_5", digits[0].spriteName );
			Assert.Equal( "fig_item_3", hundreds.spriteName );
		}
	}
}
