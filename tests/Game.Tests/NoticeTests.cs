/*
 * Drives the notice flow of a FriendsScene built from NoticePages: the test waits for the notice
 * page to open after the login, reads the list rows and window labels, and presses OK through
 * Ok(). The scene is created with each test object and disposed with it. A second start inside the
 * same test reuses the scene through Clear and Login.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The notices of the README: after the login the first start page asks for them, and the flow
	/// lands on the notice page while unchecked ones exist.
	/// </summary>
	public class NoticeTests : IDisposable
	{
		/// <summary>
		/// Each entry gives a scene path and its components after "=", or sets a field with
		/// "path:field=value"; these wire the OK button's message to the window and the window's
		/// row template to Templates/NoticeRow.
		/// </summary>
		private static readonly string[] NoticePages =
		{
			"Menu/m_firstStartPage=MenuFirstStart", "Menu/m_firstStartPage:m_parentGuiTrigger=Menu/m_firstStartPage",
			"!Menu/m_noticeInfoPage=GuiTrigger,TweenScale", "Menu/m_noticeInfoPage:duration=0.2",
			"Menu/m_noticeInfoPage:eventReceiver=Menu/m_noticeInfoPage/Window", "Menu/m_noticeInfoPage:callWhenFinished=Trigger_TweenFinished",
			"Templates/NoticeRow=UIDragPanelContents,NoticeListItemProperties,BoxCollider", "Templates/NoticeRow/m_label=UILabel",
			"Templates/NoticeRow/m_image=UITexture", "Menu/m_noticeInfoPage/Window=MenuNoticeWindow",
			"Menu/m_noticeInfoPage/Window:m_entryTemplate=Templates/NoticeRow", "Menu/m_noticeInfoPage/Window/m_listContainer=UIGrid,UIDraggablePanel",
			"Menu/m_noticeInfoPage/Window/m_okButton=UIButtonMessage", "Menu/m_noticeInfoPage/Window/m_okButton:target=Menu/m_noticeInfoPage/Window",
			"Menu/m_noticeInfoPage/Window/m_okButton:functionName=Trigger_OkButton"
		};

		private const string List = "Menu/m_noticeInfoPage/Window/m_listContainer";

		private readonly FriendsScene m_scene = new FriendsScene( NoticePages );

		public void Dispose()
		{
			m_scene.Dispose();
		}

		private void Ok()
		{
			// The 40 frames after the click let the page react before the caller asserts on it.
			m_scene.Run( "click Menu/m_noticeInfoPage/Window/m_okButton" );
			m_scene.Run( "frames 40" );
		}

		[Fact]
		public void NoticesShowInTheirOrderOneAtATimeAndOnesCheckedDoNotComeBack()
		{
			m_scene.RunUntil( () => FriendsScene.IsActive( "Menu/m_noticeInfoPage" ) );
			m_scene.Run( "frames 30" );
			Assert.Equal( "Play every day for a bonus.", FriendsScene.Text( List + "/Item 002/m_label" ) );
			Assert.Equal( "Don't show this again", FriendsScene.Text( "Menu/m_noticeInfoPage/Window/m_guideText" ) );
			// Ticking the box before OK marks this every-day notice as not to be shown again; the
			// second start below depends on that.
			FriendsScene.Find( "Menu/m_noticeInfoPage/Window/m_checkBox" ).GetComponent<UICheckbox>().isChecked = true;
			Ok();

			Assert.Null( FriendsScene.Find( List + "/Item 002" ) );
			Assert.Equal( "Welcome to the game.", FriendsScene.Text( List + "/Item 001/m_label" ) );
			Assert.Equal( new Vector3( 128, 128, 1 ), FriendsScene.Find( List + "/Item 001/m_image" ).transform.localScale );
			Ok();
			Assert.False( FriendsScene.IsActive( "Menu/m_noticeInfoPage" ) );

			// The next start: the one shown once and the every-day one not to be shown again stay hidden.
			m_scene.Clear();
			// The wait for two loaded notices makes the page check below happen after the notice
			// reply has arrived, not before it.
			m_scene.Login( NoticePages );
			m_scene.RunUntil( () => ServerInterface.NoticeInfo.GetInfoCount() == 2 );
			m_scene.Run( "frames 40" );
			Assert.False( FriendsScene.IsActive( "Menu/m_noticeInfoPage" ) );
			Assert.True( ServerInterface.NoticeInfo.IsAllChecked() );
		}
	}
}
