/*
 * Tests the run's HUD pieces in small scenes built from text lines by SceneBuilder.Build. Each
 * line names a path and then either its components after '=' or, after ':', a member and its
 * value. Commands then advances frames, sends messages to objects, raises events and calls static
 * members. Each test checks which objects are active, which sprites and labels show, and which of
 * three listened-to events were heard in m_heard. Dispose unregisters those events and resets the
 * static scores, power-ups, cause of death and time scale that the tests change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The in-game HUD in the README's scenes, with the run's events raised as the Player raises them
	/// and the runner's monitors started as the runner starts them.
	/// </summary>
	public class RunHudTests : IDisposable
	{
		/// <summary>
		/// Headstart and dash monitors on Run drive the speed-up, fever, fever-time, dash and
		/// headstart displays.
		/// </summary>
		private static readonly string[] FeverScene =
		{
			"Run=HeadstartMonitor,DashMonitor", "HUD/SpeedUp=SpeedUpDisplay", "!HUD/SpeedUp/m_child=TweenScale", "HUD/SpeedUp/m_child:eventReceiver=HUD/SpeedUp",
			"HUD/SpeedUp/m_child:callWhenFinished=OnAnimationEnd", "HUD/Fever=FeverDisplay", "!HUD/Fever/m_child", "HUD/Fever/m_tweener=TweenAlpha",
			"HUD/FeverTime=FeverTime", "HUD/FeverTime/m_left=UISprite", "HUD/FeverTime/m_right=UISprite", "HUD/FeverTime/m_top=UISprite", "HUD/FeverTime/m_bottom=UISprite",
			"HUD/FeverTime/m_topRightAnchor:localPosition=480,320,0", "HUD/FeverTime/m_topRightAnchor/Corner=UISprite",
			"HUD/Dash=DashDisplay", "HUD/Dash:m_children[0]=", "!HUD/Dash/m_children[0]=TweenScale", "HUD/Headstart=HeadstartFX", "!HUD/Headstart/Flame"
		};

		/// <summary>
		/// A track generator on Run feeds the trick count, trick bonus and stage count displays;
		/// LanguageStrings supplies the stage label text.
		/// </summary>
		private static readonly string[] SpringScene =
		{
			"Global State=LanguageStrings", "Run=TrackGenerator", "HUD/Trick=TrickCountHUD", "!HUD/Trick/m_move_object=TweenPosition,TweenPosition,TweenPosition,TweenScale",
			"HUD/Trick/m_move_object:eventReceiver=HUD/Trick", "HUD/Trick/m_move_object:callWhenFinished=OnAnimationEnd", "!HUD/Trick/m_notCenterObject", "HUD/Trick:m_num_sprite[2]=",
			"HUD/Bonus=TrickBonusPointHUD", "!HUD/Bonus/Pop=TweenScale", "HUD/Bonus:m_tweenObjjects=HUD/Bonus/Pop", "HUD/Bonus:m_figSprites[3]=",
			"HUD/Stage=TweenPosition,UIButtonTween,StageCountHUD", "HUD/Stage:enabled=False", "HUD/Stage:playDirection=Toggle", "HUD/Stage:tweenTarget=HUD/Stage"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// Records, in order, each of the three events registered in the constructor. The tests
		/// raise some of them themselves, so those show up here too.
		/// </summary>
		private readonly List<string> m_heard = new List<string>();

		public RunHudTests()
		{
			ServerStandIn.DataFolderWithStrings( "GameTests-hud" );
			foreach ( string name in new[] { "OnRingBankRequest", "OnPlayRatingEnd", "OnSpeedDisplayEnd" } )
			{
				EventDispatch.RegisterInterest( name, this );
			}
		}

		public void Dispose()
		{
			foreach ( string name in new[] { "OnRingBankRequest", "OnPlayRatingEnd", "OnSpeedDisplayEnd" } )
			{
				EventDispatch.UnregisterInterest( name, this );
			}
			EngineLoop.Clear();
			// The error watcher stops time while a picture fails to come.
			TimeScaler.SystemScale = 1.0f;
			// These statics carry a run's rating from one test to the next unless zeroed here.
			PlayRatingScore.AerialCount = 0;
			PlayRatingScore.RingAccuracy = 0.0f;
			PlayRatingScore.EnemyAccuracy = 0.0f;
			MenuGameOverHint.InitCauseOfDeath();
			PowerUps.SetParameter( PowerUps.Type.FallRevive, 0.0f );
			PowerUps.SetParameter( PowerUps.Type.AntiMine, 0.0f );
		}

		private void Event_OnRingBankRequest()
		{
			m_heard.Add( "OnRingBankRequest" );
		}

		private void Event_OnPlayRatingEnd()
		{
			m_heard.Add( "OnPlayRatingEnd" );
		}

		private void Event_OnSpeedDisplayEnd()
		{
			m_heard.Add( "OnSpeedDisplayEnd" );
		}

		private void Run( params string[] lines )
		{
			foreach ( string line in lines )
			{
				m_commands.Run( line );
			}
		}

		private static bool Active( string path )
		{
			return SceneBuilder.FindPath( path ).activeInHierarchy;
		}

		private static string Sprite( string path )
		{
			UISprite sprite = SceneBuilder.FindPath( path ).GetComponent<UISprite>();
			// A disabled sprite reads as "", so one assertion can check both which digit shows and
			// that unused digits are hidden.
			return sprite.enabled ? sprite.spriteName : "";
		}

		[Fact]
		public void DashShowsTheFeverAndItsVignetteAndAHeadstartBlinksNearItsEnd()
		{
			SceneBuilder.Build( FeverScene );
			// One frame first so the scene's components have started, then a dash with an argument
			// of 1.
			Run( "frames 1", "send Run StartDash 1" );
			Assert.True( Active( "HUD/Fever/m_child" ) );
			Assert.True( Active( "HUD/FeverTime" ) );
			Run( "frames 40" );
			Assert.False( Active( "HUD/Fever/m_child" ) );
			Assert.False( Active( "HUD/FeverTime" ) );

			Run( "send Run StartHeadstart StartDash" );
			Assert.True( Active( "HUD/Dash/m_children[0]" ) );
			Assert.True( Active( "HUD/Headstart/Flame" ) );
			Assert.True( Active( "HUD/FeverTime" ) );
			// Frames 64 and 65 after the headstart fall in its blinking stretch, so the flame's
			// state must differ between them.
			Run( "frames 64" );
			bool shown = Active( "HUD/Headstart/Flame" );
			Run( "frames 1" );
			Assert.NotEqual( shown, Active( "HUD/Headstart/Flame" ) );
			Run( "frames 30" );
			Assert.False( Active( "HUD/Dash/m_children[0]" ) );
			Assert.False( Active( "HUD/Headstart/Flame" ) );
			Assert.False( Active( "HUD/FeverTime" ) );

			Run( "event OnSpeedUp" );
			Assert.True( Active( "HUD/SpeedUp/m_child" ) );
			Run( "frames 40" );
			Assert.False( Active( "HUD/SpeedUp/m_child" ) );
			// Only the speed-up display's end is heard. The fever and dash ending raise none of
			// the three listened-to events.
			Assert.Equal( new[] { "OnSpeedDisplayEnd" }, m_heard );
		}

		[Fact]
		public void MedalsLightUpToTheNextSpawnAndTheFifthCountsDownTheBonusFever()
		{
			List<string> scene = new List<string> { "Run=DashMonitor,DashMeter,BonusMedalGenerator", "HUD/Medal=BonusMedalHUD", "HUD/Medal/Fade=TweenAlpha,UIButtonTween",
				"HUD/Medal/Fade:enabled=False", "HUD/Medal/Fade:playDirection=Toggle", "HUD/Medal/Fade:eventReceiver=HUD/Medal", "HUD/Medal/Fade:callWhenFinished=OnFadeInOutEnd",
				"HUD/Medal/Fade:tweenTarget=HUD/Medal/Fade", "HUD/Medal:m_fadeAnimation=HUD/Medal/Fade", "HUD/Medal:m_glowObject[4]=", "HUD/Medal:m_glowObject_r[4]=",
				"HUD/Medal:m_medalObject=HUD/Medal/Medal0,HUD/Medal/Medal1,HUD/Medal/Medal2,HUD/Medal/Medal3,HUD/Medal/Medal4",
				"HUD/Medal:m_scaleAnimation=HUD/Medal/Medal0,HUD/Medal/Medal1,HUD/Medal/Medal2,HUD/Medal/Medal3,HUD/Medal/Medal4",
				"HUD/BonusFever=BonusFeverDisplay", "!HUD/BonusFever/m_child=TweenScale", "HUD/BonusFever:m_tweener=HUD/BonusFever/m_child", "!HUD/BonusFever/m_timeCountObj",
				"HUD/BonusFever:m_timeCount1[0]=", "HUD/BonusFever:m_timeCount2[1]=" };
			for ( int i = 0; i < 5; ++i )
			{
				scene.AddRange( new[] { "!HUD/Medal/Medal" + i + "=TweenScale", "HUD/Medal/Medal" + i + ":enabled=False",
					"HUD/Medal/Medal" + i + ":eventReceiver=HUD/Medal", "HUD/Medal/Medal" + i + ":callWhenFinished=OnAnimationEnd" } );
			}
			SceneBuilder.Build( scene );
			// After two medals, the second medal and its glow are lit, and the third is still
			// dark.
			Run( "frames 1", "send Run MedalCollected", "send Run MedalCollected", "frames 30" );
			Assert.True( Active( "HUD/Medal/Medal1" ) );
			Assert.False( Active( "HUD/Medal/Medal2" ) );
			Assert.True( Active( "HUD/Medal/m_glowObject[1]" ) );
			Assert.False( Active( "HUD/Medal/m_glowObject[0]" ) );
			Run( "frames 70" );
			Assert.False( Active( "HUD/Medal/Medal0" ) );

			Run( "send Run MedalCollected", "send Run MedalCollected", "send Run MedalCollected" );
			Assert.True( Active( "HUD/BonusFever/m_timeCountObj" ) );
			// The fifth medal starts the bonus fever countdown at two digits, 1 and 0.
			Assert.Equal( "fig_boost_1fig_boost_0", Sprite( "HUD/BonusFever/m_timeCount2[0]" ) + Sprite( "HUD/BonusFever/m_timeCount2[1]" ) );
			Run( "frames 60" );
			Assert.Equal( "fig_boost_8", Sprite( "HUD/BonusFever/m_timeCount1[0]" ) );
			// Once the countdown is in single figures, the two-digit sprites are disabled and a
			// one-digit sprite shows 8.
			Assert.Equal( "", Sprite( "HUD/BonusFever/m_timeCount2[0]" ) );
			Run( "frames 250" );
			Assert.False( Active( "HUD/BonusFever/m_timeCountObj" ) );
		}

		[Fact]
		public void EachSpringCountsATrickAndMovesTheStageOn()
		{
			SceneBuilder.Build( SpringScene );
			Run( "frames 1", "event OnNewGameStarted" );
			Assert.Equal( "Stage 1", SceneBuilder.FindPath( "HUD/Stage/m_stageCount" ).GetComponent<UILabel>().text );
			Assert.Equal( "icon_area_st_00", Sprite( "HUD/Stage/m_springTV" ) );

			Run( "event OnSpringStart Bank" );
			Assert.True( Active( "HUD/Trick/m_move_object" ) );
			// The first trick shows a single digit, 1, with the second digit hidden.
			Assert.Equal( "game_trick_fig_1", Sprite( "HUD/Trick/m_num_sprite[0]" ) );
			Assert.Equal( "", Sprite( "HUD/Trick/m_num_sprite[1]" ) );
			Assert.Equal( "game_trick_font_01", Sprite( "HUD/Trick/m_font_sprite" ) );
			Run( "event OnSpringEnd", "event OnGetTrickBonus 1250" );
			Assert.Equal( "Stage 2", SceneBuilder.FindPath( "HUD/Stage/m_stageCount" ).GetComponent<UILabel>().text );
			Assert.Equal( "icon_area_st_01", Sprite( "HUD/Stage/m_springTV" ) );
			// A bonus of 1250 fills the four digit sprites in reading order: 1, 2, 5, 0.
			Assert.Equal( "game_trick_fig_1game_trick_fig_2game_trick_fig_5game_trick_fig_0",
				Sprite( "HUD/Bonus/m_figSprites[0]" ) + Sprite( "HUD/Bonus/m_figSprites[1]" ) + Sprite( "HUD/Bonus/m_figSprites[2]" ) + Sprite( "HUD/Bonus/m_figSprites[3]" ) );
			Run( "frames 60" );
			Assert.False( Active( "HUD/Trick/m_move_object" ) );
			// A Bank spring raises OnRingBankRequest once the trick display has finished.
			Assert.Equal( new[] { "OnRingBankRequest" }, m_heard );

			Run( "event OnSpringStart Spikes", "event OnSpringEnd", "frames 60" );
			Assert.Equal( "game_trick_fig_2", Sprite( "HUD/Trick/m_num_sprite[0]" ) );
			Assert.Equal( "Stage 3", SceneBuilder.FindPath( "HUD/Stage/m_stageCount" ).GetComponent<UILabel>().text );
			Assert.Equal( "icon_area_dn_needle", Sprite( "HUD/Stage/m_springTV" ) );
			// A Spikes spring raises OnPlayRatingEnd instead, and the trick count, stage and stage
			// icon move on.
			Assert.Equal( new[] { "OnRingBankRequest", "OnPlayRatingEnd" }, m_heard );
		}

		[Fact]
		public void TheTrickCountHidesWhenTheGameFinishesOrIsSuspended()
		{
			SceneBuilder.Build( SpringScene );
			Run( "frames 1", "event OnSpringStart Bank", "event OnGameFinished" );
			Assert.False( Active( "HUD/Trick/m_move_object" ) );
			Run( "event OnSpringStart Bank", "event OnGameSuspended" );
			Assert.False( Active( "HUD/Trick/m_move_object" ) );
		}

		[Fact]
		public void ARingPickupShowsItsDigitsAndTheFlyingRingTakesTheRingTexture()
		{
			SceneBuilder.Build( new[] { "Ring=RingAnimeTexture", "HUD/FlyingRing=UITexture,FlyingRingHUD", "HUD/GetRing=FloatingGetRing", "!HUD/GetRing/m_rootObject=TweenScale",
				"HUD/GetRing/m_rootObject:eventReceiver=HUD/GetRing", "HUD/GetRing/m_rootObject:callWhenFinished=OnAnimationEnd",
				"!HUD/GetRing/Digits1", "!HUD/GetRing/Digits2", "HUD/GetRing:m_digitObjects=HUD/GetRing/Digits1,HUD/GetRing/Digits2",
				"HUD/GetRing/Digits2/Fig0=UISprite", "HUD/GetRing/Digits2/Fig1=UISprite", "HUD/GetRing:m_digit2Sprites=HUD/GetRing/Digits2/Fig0,HUD/GetRing/Digits2/Fig1" } );
			Run( "frames 1", "send Ring Load", "event OnRunningStart", "event PlayRingPickup 42" );
			Assert.Equal( "ring_perl_animated_01", SceneBuilder.FindPath( "HUD/FlyingRing" ).GetComponent<UITexture>().mainTexture.name );
			Assert.True( Active( "HUD/GetRing/Digits2" ) );
			Assert.False( Active( "HUD/GetRing/Digits1" ) );
			// For 42, Fig0 shows the ones digit 2 and Fig1 the tens digit 4, and the one-digit
			// object stays hidden.
			Assert.Equal( "RingsGet_Fig_2RingsGet_Fig_4", Sprite( "HUD/GetRing/Digits2/Fig0" ) + Sprite( "HUD/GetRing/Digits2/Fig1" ) );
			Run( "frames 30", "event OnLoadFadeOutEnd" );
			Assert.False( SceneBuilder.FindPath( "HUD/GetRing/m_rootObject" ).activeSelf );
			// After the load fade-out, the pickup is hidden and the flying ring drops its texture.
			Assert.Null( SceneBuilder.FindPath( "HUD/FlyingRing" ).GetComponent<UITexture>().mainTexture );
		}

		[Fact]
		public void TheRatingShowsTheGoldStarsThenEndsAndTheBankEffectEndsToo()
		{
			List<string> scene = new List<string> { "HUD/Rating=PlayRatingHUD", "HUD/Rating:m_EndDelayTime=1", "!HUD/Rating/Bank=TweenScale", "HUD/Rating/Bank:enabled=False",
				"HUD/Rating/Bank:eventReceiver=HUD/Rating", "HUD/Rating/Bank:callWhenFinished=EndBankEffect", "HUD/Rating:m_bank_effect=HUD/Rating/Bank",
				"!HUD/Rating/GetStar=TweenScale", "HUD/Rating/GetStar:enabled=False", "HUD/Rating:m_get_star_effect=HUD/Rating/GetStar",
				"HUD/Rating:m_children=HUD/Rating/Star0,HUD/Rating/Star1,HUD/Rating/Star2", "HUD/Rating:m_AlphaTweeners=HUD/Rating/Star0,HUD/Rating/Star1,HUD/Rating/Star2",
				"HUD/Rating:m_ScaleTweeners=HUD/Rating/Star0,HUD/Rating/Star1,HUD/Rating/Star2" };
			for ( int i = 0; i < 3; ++i )
			{
				scene.AddRange( new[] { "!HUD/Rating/Star" + i + "=TweenAlpha,TweenScale", "HUD/Rating/Star" + i + ":enabled=False",
					"HUD/Rating/Star" + i + ":eventReceiver=HUD/Rating", "HUD/Rating/Star" + i + ":callWhenFinished=OnAnimationEnd" } );
			}
			SceneBuilder.Build( scene );
			// Clears the star counts left from earlier before this run's scores are set.
			PlayRatingScore.ResetStarCount();
			// Aerial count 3, ring accuracy 85 and enemy accuracy 60 give two gold stars, so the
			// second star's fade runs and the third's does not.
			Run( "frames 1", "call PlayRatingScore set_AerialCount 3", "call PlayRatingScore set_RingAccuracy 85", "call PlayRatingScore set_EnemyAccuracy 60",
				"event OnPlayRatingStart" );
			Assert.True( SceneBuilder.FindPath( "HUD/Rating/Star1" ).GetComponent<TweenAlpha>().enabled );
			Assert.False( SceneBuilder.FindPath( "HUD/Rating/Star2" ).GetComponent<TweenAlpha>().enabled );
			Run( "frames 30" );
			Assert.True( Active( "HUD/Rating/GetStar" ) );
			Assert.Empty( m_heard );
			Run( "frames 30" );
			Assert.False( Active( "HUD/Rating/Star0" ) );
			Assert.Equal( new[] { "OnPlayRatingEnd" }, m_heard );
			Assert.Equal( 2, PlayRatingScore.GetStarCount( PlayRatingScore.enPlayRating.enGold ) );

			Run( "event OnRingBankRequest" );
			Assert.True( Active( "HUD/Rating/Bank" ) );
			Run( "frames 30" );
			Assert.False( Active( "HUD/Rating/Bank" ) );
			// The bank effect's end raises a second OnPlayRatingEnd; the OnRingBankRequest between
			// the two is the test's own event.
			Assert.Equal( new[] { "OnPlayRatingEnd", "OnRingBankRequest", "OnPlayRatingEnd" }, m_heard );
		}

		[Fact]
		public void ARunAfterAGameOverStartsWithNoneOfTheLastRunsRatingsOrEnemies()
		{
			SceneBuilder.Build( new[] { "State=GameState", "State:m_startMode=Game" } );
			Run( "frames 1", "call PlayRatingScore set_AerialCount 3", "call PlayRatingScore set_RingAccuracy 85", "call PlayRatingScore set_DestroyEnemy 9",
				"call PlayRatingScore UpdateStarCount", "call GameState RequestGameOver false false", "call GameState RequestReset Game", "frames 3" );
			Assert.Equal( 0, PlayRatingScore.GetStarCount( PlayRatingScore.enPlayRating.enGold ) );
			Assert.Equal( 0, PlayRatingScore.AerialCount );

			Run( "call GameState RequestGameOver false false" );
			// A second game over right after the reset must report no enemies killed from the run
			// before.
			Assert.Equal( 0, PlayerStats.GetCurrentStats().m_trackedStats[(int)PlayerStats.TrackedStats.KillEnemy] );
		}

		[Fact]
		public void AGestureShowsTheEffectOfTheAerialCountAndAMissItsOwn()
		{
			List<string> scene = new List<string> { "HUD/Gesture=GestureEffectHUD", "HUD/Gesture:m_trickMissSE=trickMiss",
				"HUD/Gesture:m_gesture_success_effect00=HUD/Gesture/One", "HUD/Gesture:m_gesture_success_effect01=HUD/Gesture/Two",
				"HUD/Gesture:m_gesture_success_effect02=HUD/Gesture/Three", "HUD/Gesture:m_gesture_miss_effect=HUD/Gesture/Miss",
				"HUD/Gesture/Two:callWhenFinished=EndGestureEffect01" };
			foreach ( string name in new[] { "One", "Two", "Three", "Miss" } )
			{
				scene.AddRange( new[] { "!HUD/Gesture/" + name + "=TweenScale", "HUD/Gesture/" + name + ":enabled=False", "HUD/Gesture/" + name + ":eventReceiver=HUD/Gesture" } );
			}
			SceneBuilder.Build( scene );
			// With an aerial count of 2, a successful gesture shows the second success effect
			// only.
			Run( "frames 1", "call PlayRatingScore set_AerialCount 2", "event OnSingleSpringGestureSuccess Up" );
			Assert.True( Active( "HUD/Gesture/Two" ) );
			Assert.False( Active( "HUD/Gesture/One" ) || Active( "HUD/Gesture/Three" ) );
			Run( "frames 30", "event SpringGestureFailure" );
			Assert.False( Active( "HUD/Gesture/Two" ) );
			Assert.True( Active( "HUD/Gesture/Miss" ) );
			// The miss plays the clip named by m_trickMissSE.
			Assert.Equal( "trickMiss", SceneBuilder.FindPath( "Audio" ).GetComponent<AudioSource>().clip.name );
		}

		[Fact]
		public void SafetyIconsCountWhatGuardsTheRunnerAndADeathKeepsOnlyItsCausesEffect()
		{
			List<string> scene = new List<string> { "State=GameState", "State:m_startMode=Game", "Run=ShieldMonitor", "HUD/Safety=TweenPosition,UIButtonTween,SafetyHUD",
				"HUD/Safety:enabled=False", "HUD/Safety:playDirection=Toggle", "HUD/Safety:tweenTarget=HUD/Safety", "HUD/Safety:eventReceiver=HUD/Safety",
				"HUD/Safety:callWhenFinished=OnTweenFinished", "HUD/Safety/m_parentObj/m_noRing" };
			for ( int i = 0; i < 5; ++i )
			{
				scene.Add( "HUD/Safety/m_parentObj/m_icons[" + i + "]" );
			}
			SceneBuilder.Build( scene );
			// Zero rings, FallRevive 2, AntiMine 1 and a shield count of 1 on Run are set before
			// the game starts and the HUD is shown.
			Run( "frames 1", "call RingStorage set_numRings 0", "call PowerUps SetParameter FallRevive 2", "call PowerUps SetParameter AntiMine 1", "send Run set_Count 1",
				"event OnNewGameStarted", "event OnHudVisibility True ModeChange Game" );
			string icons = "HUD/Safety/m_parentObj/m_icons";
			Assert.Equal( "2", SceneBuilder.FindPath( icons + "[0]/m_countLabel" ).GetComponent<UILabel>().text );
			Assert.False( Active( icons + "[1]/m_onObj" ) );
			Assert.True( Active( icons + "[2]/m_infObj" ) );
			Assert.Equal( "1", SceneBuilder.FindPath( icons + "[4]/m_countLabel" ).GetComponent<UILabel>().text );
			// With no rings banked, the no-ring marker shows.
			Assert.True( Active( "HUD/Safety/m_parentObj/m_noRing" ) );

			// Death by NOJUMP with 3 rings: the ring icon's effect lights while the first icon's
			// effect stays off, and the no-ring marker hides.
			Run( "call RingStorage set_numRings 3", "call MenuGameOverHint set_CauseOfDeath NOJUMP", "event OnHudVisibility False SonicDeath Game" );
			Assert.True( Active( icons + "[1]/m_ringObj" ) );
			Assert.True( Active( icons + "[1]/m_effObj" ) );
			Assert.False( Active( icons + "[0]/m_effObj" ) );
			Assert.False( Active( "HUD/Safety/m_parentObj/m_noRing" ) );

			Run( "event OnGameOverHintOut" );
			Assert.True( Active( "HUD/Safety/m_parentObj" ) );
			// Forty frames let the slide-out tween finish, and the icons' parent then hides.
			Run( "frames 40" );
			Assert.False( Active( "HUD/Safety/m_parentObj" ) );
		}

		[Fact]
		public void TheRunsItemsShowTheirPicturesPackedAndAnActivatedOneLightsItsOwnIcon()
		{
			List<string> scene = new List<string> { "Boot=BelletraComponents", "Watcher=CommunicationErrorWatcher", "Run=RunModifierStorage,ParticleControllerScript",
				"Run:m_ringStreakAudio=ringStreak", "HUD/Modifiers=RunModifierHUD",
				"HUD/Modifiers/m_runModifierIcons[0]:localPosition=-40,0,0", "HUD/Modifiers/m_runModifierIcons[1]:localPosition=40,0,0" };
			for ( int i = 0; i < 10; ++i )
			{
				scene.Add( "HUD/Modifiers/m_runModifierIcons[" + i + "]/Icon=UITexture" );
			}
			// The ServerStandIn serves the item pictures only inside this block. The load is
			// awaited before it is disposed.
			using ( new ServerStandIn() )
			{
				SceneBuilder.Build( scene );
				RunModifierStorage.UseItemIDList.Clear();
				// No picture of 120005 comes, so the picture of 120002 takes the first icon.
				Run( "frames 1", "call RunModifierStorage.UseItemIDList Add 120005", "call RunModifierStorage.UseItemIDList Add 120002", "call RunModifierHUD LoadTexture" );
				ServerStandIn.RunUntil( () => !RunModifierHUD.IsLoading() );
			}
			// Loading has finished even though one item's picture never came.
			Assert.False( RunModifierHUD.IsLoading() );
			Run( "event OnNewGameStarted" );
			Assert.True( Active( "HUD/Modifiers/m_runModifierIcons[0]" ) );
			Assert.False( Active( "HUD/Modifiers/m_runModifierIcons[1]" ) );
			Assert.NotNull( SceneBuilder.FindPath( "HUD/Modifiers/m_runModifierIcons[0]/Icon" ).GetComponent<UITexture>().mainTexture );

			Run( "event OnModifierActivated RingStreak" );
			// The particles move to the first icon's position set in the scene, -40,0,0, because
			// the one loaded item took the first icon.
			Assert.Equal( new Vector3( -40f, 0f, 0f ), SceneBuilder.FindPath( "HUD/Modifiers/m_particles" ).transform.position );
			Assert.Equal( "ringStreak", SceneBuilder.FindPath( "Audio" ).GetComponent<AudioSource>().clip.name );
			Run( "event OnGameFinished" );
			Assert.False( Active( "HUD/Modifiers/m_runModifierIcons[0]" ) );
			// Finishing the game hides the icon and releases the RingStreak texture.
			Assert.Null( RunModifierHUD.GetTexture( ServerConstants.RunModifierType.RingStreak ) );
		}
	}
}
