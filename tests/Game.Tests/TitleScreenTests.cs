using System;
using System.IO;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The title loading screen and the boot load text, as the README builds their scenes, against
	/// the file server stand-in hosted in this process.
	/// </summary>
	public class TitleScreenTests : IDisposable
	{
		private static readonly string[] TitleScene =
		{
			"Global State=LanguageStrings", "Platform=BelletraComponents,ServerInterface,CommunicationErrorWatcher",
			"!Platform/m_dialogProperties", "Title=TitleManager", "Title/m_screenFlow=LoadingScreenFlow",
			"Title/m_screenFlow/Fade=LoadingScreenTypeFade", "!Title/m_screenFlow/Fade/m_rootObject",
			"Title/m_screenFlow/Fade/m_rootObject/m_hintNormal=LoadingScreenProperties,UILabel",
			"Title/m_screenFlow/Fade/m_rootObject/m_hintChao=LoadingScreenProperties,TitleChaoHint",
			"Atlases/Title[Reference]=UIAtlas,ReferenceAtlas", "Atlases/Menu[Reference]=UIAtlas,ReferenceAtlas",
			"Title:m_refAtlas=Atlases/Title[Reference],Atlases/Menu[Reference]"
		};

		private const string ChaoHint = "Title/m_screenFlow/Fade/m_rootObject/m_hintChao";

		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public TitleScreenTests()
		{
			ServerStandIn.EmptyDataFolder( "GameTests-title" );
		}

		public void Dispose()
		{
			EngineLoop.Clear();
			// What the error watcher leaves behind when a scene goes while it shows an error.
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			TimeScaler.SystemScale = 1.0f;
		}

		private static void RunUntil( Func<bool> done )
		{
			ServerStandIn.RunUntil( done );
			Assert.True( done() );
		}

		private static Texture AtlasTexture( string name )
		{
			return SceneBuilder.FindPath( "Atlases/" + name + "[Reference]" ).GetComponent<UIAtlas>().spriteMaterial.mainTexture;
		}

		[Fact]
		public void ChaoHintScreenRunsFromItsStartToItsOutro()
		{
			using ( new ServerStandIn() )
			{
				SceneBuilder.Build( TitleScene );
				EngineLoop.RunFrame();
				m_commands.Run( "send Title StartFlow Chao False" );
				UITexture image = SceneBuilder.FindPath( ChaoHint + "/m_hintImage" ).GetComponent<UITexture>();
				// The hint fades in once its pictures are in.
				RunUntil( () => TitleManager.Instance.IsReady && image.alpha == 1f );
				Assert.True( TitleManager.Instance.IsBusy );
				Assert.False( SceneBuilder.FindPath( "Title/m_screenFlow/Fade/m_rootObject/m_hintNormal" ).activeSelf );
				Assert.Equal( 96, image.mainTexture.height );
				string[] hints = { "HINT_400000", "HINT_400001", "HINT_400002", "HINT_400003" };
				Assert.Contains( SceneBuilder.FindPath( ChaoHint + "/m_hintLabel" ).GetComponent<UILabel>().text, Array.ConvertAll( hints, LanguageStrings.First.GetString ) );
				Assert.Equal( 256, AtlasTexture( "Title" ).width );
				Assert.Equal( 512, AtlasTexture( "Menu" ).width );

				m_commands.Run( "send Title EndFlow" );
				RunUntil( () => !TitleManager.Instance.IsBusy );
				Assert.False( SceneBuilder.FindPath( "Title/m_screenFlow/Fade/m_rootObject" ).activeSelf );
				// The outro frees the atlas textures that come with the application.
				Assert.Null( AtlasTexture( "Title" ) );
				Assert.NotNull( AtlasTexture( "Menu" ) );
			}
		}

		/// <summary>
		/// With no atlas bundle and no chao pictures on the file server, the screen still starts.
		/// </summary>
		[Fact]
		public void FailedDownloadsDoNotHoldTheScreen()
		{
			string empty = Path.Combine( Path.GetTempPath(), "GameTests-nofiles" );
			Directory.CreateDirectory( empty );
			using ( new ServerStandIn( empty ) )
			{
				// The downloaded atlas has no texture yet.
				( (UIAtlas)Resources.Load( "Source Atlases/Menu_HD", typeof( UIAtlas ) ) ).spriteMaterial.mainTexture = null;
				SceneBuilder.Build( TitleScene );
				EngineLoop.RunFrame();
				m_commands.Run( "send Title StartFlow Chao False" );
				RunUntil( () => TitleManager.Instance.IsReady );
				Assert.Null( AtlasTexture( "Menu" ) );
				Assert.True( SceneBuilder.FindPath( "Title/m_screenFlow/Fade/m_rootObject" ).activeSelf );
			}
		}

		[Fact]
		public void BootLoadTextShowsFourTextsThenGoes()
		{
			SceneBuilder.Build( new[] { "Global State=LanguageStrings", "Boot=MenuBootLoadText", "!Boot/m_label=UILabel" } );
			EngineLoop.RunFrame();
			UILabel label = SceneBuilder.FindPath( "Boot/m_label" ).GetComponent<UILabel>();
			for ( int i = 1; i <= 4; ++i )
			{
				Assert.True( MenuBootLoadText.NextText() );
				Assert.Equal( LanguageStrings.First.GetString( "LOADING_" + i ), label.text );
			}
			Assert.False( MenuBootLoadText.NextText() );
			MenuBootLoadText.Finish();
			EngineLoop.RunFrame();
			Assert.Null( SceneBuilder.FindPath( "Boot" ) );
			Assert.False( MenuBootLoadText.NextText() );
		}
	}
}
