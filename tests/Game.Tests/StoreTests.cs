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
	/// The store's purchases, with the server's lists from the stand-in, the message popup of the
	/// dialog stack and the platform's payment stand-in.
	/// </summary>
	public class StoreTests : IDisposable
	{
		private static readonly string[] StoreScene =
		{
			"Boot=BelletraComponents", "Watcher=CommunicationErrorWatcher", "!ErrorDialog=ErrorDialogProperties,GuiTrigger",
			"ErrorDialog:m_guiTrigger=ErrorDialog", "Watcher:m_dialogProperties=ErrorDialog",
			"Server=ServerInterface", "Global State=LanguageStrings", "Platform=PlugInController,MenuLoginManager,MenuServerLogin", "!Login=GuiTrigger",
			"Platform:m_loginPage=Login", "Dialogs=DialogStack", "!Dialogs/MessagePopup=GuiTrigger,PopupMessage", "Dialogs/MessagePopup/Message=UILabel",
			"Dialogs/MessagePopup:m_messageLabel=Dialogs/MessagePopup/Message", "!Dialogs/ServerInfo=GuiTrigger", "Store=StoreFront", "Store/Item=StorePopulator", "Store/Item:m_storeGroup=Modifiers", "Store/Item:m_storeId=120000",
			"Store/Sale=StorePopulator", "Store/Sale:m_storeGroup=SpecialSale", "Store/Sale:m_storeId=910010"
		};

		// The parts of a store entry that StorePopulator fills, by name.
		private static readonly string[] EntryParts =
		{
			"StoreEntry_Title=UILabel", "StoreEntry_Amount=UILabel", "StoreEntry_CurrencyGroup", "StoreEntry_CurrencyGroup/StoreEntry_MoneyCost=UILabel",
			"StoreEntry_CurrencyGroup/StoreEntry_Free=UILabel", "StoreEntry_ConversionGroup", "StoreEntry_ConversionGroup/StoreEntry_RingCost=UILabel",
			"StoreEntry_ConversionGroup/StoreEntry_CurrencyIcon_Ring", "StoreEntry_ConversionGroup/StoreEntry_CurrencyIcon_Star", "StoreEntry_TimeOut",
			"StoreEntry_ItemSprite=UITexture", "StoreEntry_CampaignIncreased=UILabel"
		};

		private readonly ServerStandIn m_server = new ServerStandIn();
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private readonly List<StorePurchases.Result> m_results = new List<StorePurchases.Result>();

		public StoreTests()
		{
			ServerStandIn.DataFolderWithStrings( "GameTests-store" );
			EventDispatch.RegisterInterest( "OnStorePurchaseCompleted", this );
			ServerInterface.SpecialSaleItem.m_storeItemId = 910010;
			ServerInterface.SpecialSaleItem.m_itemId = 910000;
			ServerInterface.SpecialSaleItem.m_numItem = 10;
			ServerInterface.SpecialSaleItem.m_priceDisp = "$0.99";
			SceneBuilder.Build( StoreScene.Concat( EntryParts.Select( p => "Store/Item/" + p ) ).Concat( EntryParts.Select( p => "Store/Sale/" + p ) ) );
			m_commands.Run( "frames 2" );
			Fetch( "ServerRetrievePlayerState", () => ServerInterface.PlayerState.m_numRings == 1200 );
			ServerInterface.RingItemList.Clear();
			Fetch( "ServerGetRingItemList", () => ServerInterface.RingItemList.Count > 0 );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "OnStorePurchaseCompleted", this );
			EngineLoop.Clear();
			m_server.Dispose();
			SocialPlatform.m_inst = null;
		}

		private void Event_OnStorePurchaseCompleted( StoreContent.StoreEntry entry, StorePurchases.Result result )
		{
			m_results.Add( result );
		}

		private static void Fetch( string request, Func<bool> done )
		{
			EventDispatch.GenerateEvent( request );
			ServerStandIn.RunUntil( done );
		}

		private static string PopupText()
		{
			return Text( "Dialogs/MessagePopup/Message" );
		}

		private static string Text( string path )
		{
			return SceneBuilder.FindPath( path ).GetComponent<UILabel>().text;
		}

		private static bool Shown( string path )
		{
			return SceneBuilder.FindPath( path ).activeInHierarchy;
		}

		[Fact]
		public void EntriesShowTheirCostByPaymentMethodAndBuyOnlyWhenAvailable()
		{
			ServerStandIn.RunUntil( () => Shown( "Store/Sale/StoreEntry_ItemSprite" ) );
			Assert.Equal( "Magnet", Text( "Store/Item/StoreEntry_Title" ) );
			Assert.Equal( "3,000", Text( "Store/Item/StoreEntry_ConversionGroup/StoreEntry_RingCost" ) );
			Assert.True( Shown( "Store/Item/StoreEntry_ConversionGroup/StoreEntry_CurrencyIcon_Ring" ) );
			Assert.False( Shown( "Store/Item/StoreEntry_ConversionGroup/StoreEntry_CurrencyIcon_Star" ) );
			Assert.False( Shown( "Store/Item/StoreEntry_CurrencyGroup" ) );
			Assert.Equal( "Red Star Rings", Text( "Store/Sale/StoreEntry_Title" ) );
			Assert.Equal( "10", Text( "Store/Sale/StoreEntry_Amount" ) );
			Assert.Equal( "$0.99", Text( "Store/Sale/StoreEntry_CurrencyGroup/StoreEntry_MoneyCost" ) );
			Assert.False( Shown( "Store/Sale/StoreEntry_CurrencyGroup/StoreEntry_Free" ) );
			Assert.False( Shown( "Store/Sale/StoreEntry_ConversionGroup" ) );

			// Without the server's ring item list the store is preparing: the time-out mark shows
			// and a tap buys nothing.
			ServerInterface.RingItemList.Clear();
			SceneBuilder.FindPath( "Store/Item" ).GetComponent<StorePopulator>().Populate();
			Assert.True( Shown( "Store/Item/StoreEntry_TimeOut" ) );
			Assert.False( Shown( "Store/Item/StoreEntry_ConversionGroup" ) );
			m_commands.Run( "click Store/Item" );
			Assert.Empty( m_results );
		}

		[Fact]
		public void EachPaymentMethodIsCheckedAgainstWhatThePlayerHolds()
		{
			ServerInterface.ChaoPowerUpList.Clear();
			Fetch( "ServerGetChaoPowerUpData", () => ServerInterface.ChaoPowerUpList.Count > 0 );

			StorePurchases.RequestPurchase( StoreContent.emGroup.PrePlayGame, 0, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem );
			StorePurchases.RequestPurchase( StoreContent.emGroup.Modifiers, 120001, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem );
			StorePurchases.RequestPurchase( StoreContent.emGroup.ChaoPowerUp, 400001, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem );
			Assert.Equal( new[] { StorePurchases.Result.Success, StorePurchases.Result.Success, StorePurchases.Result.Success }, m_results.ToArray() );
			Assert.Equal( 1000, StoreContent.GetStoreEntryByStoreId( StoreContent.emGroup.Modifiers, 120001 ).numCost );
			Assert.Equal( 10, StoreContent.GetStoreEntryByStoreId( StoreContent.emGroup.ChaoPowerUp, 400001 ).numCost );

			// 3000 rings for 1500 held: the player is offered the ring store, and declines.
			StorePurchases.RequestPurchase( StoreContent.emGroup.Modifiers, 120000, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem );
			m_commands.Run( "frames 2" );
			Assert.Equal( "Not enough rings. Buy some?", PopupText() );
			m_commands.Run( "send Dialogs/MessagePopup Trigger_CloseButton" );
			Assert.Equal( StorePurchases.Result.Canceled, m_results[3] );

			// The caller's price stands: a spin of the roulette for 30 red star rings, with 25 held.
			StoreContent.GetStoreEntry( StoreContent.emGroup.Roulette ).numCost = 30;
			StorePurchases.RequestPurchase( StoreContent.emGroup.Roulette, 0, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem );
			m_commands.Run( "frames 2" );
			Assert.Equal( "Not enough red star rings. Buy some?", PopupText() );
		}

		[Fact]
		public void MoneyPurchaseIsPreparedWithTheServerAndThePaymentAnswersUnpaid()
		{
			StoreContent.StoreEntry entry = StoreContent.GetStoreEntryByStoreId( StoreContent.emGroup.SpecialSale, 910010 );
			Assert.Equal( StoreContent.emPaymentMethod.Money, entry.paymentMethod );
			Assert.Equal( "$0.99", entry.costText );

			StorePurchases.RequestPurchase( entry, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem );
			Assert.True( StorePurchases.IsPurchaseInProgress() );
			ServerStandIn.RunUntil( () => m_results.Count > 0 );
			Assert.Equal( new[] { StorePurchases.Result.Failed }, m_results.ToArray() );
			Assert.False( StorePurchases.IsPurchaseInProgress() );
		}
	}
}
