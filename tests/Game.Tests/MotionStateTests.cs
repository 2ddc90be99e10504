/*
 * Builds a three-lane track with a Sonic runner and a box collider on layer 20. The tests push
 * motion states by name through the command runner, then check the runner's position, the
 * machine's TopState and the static GameState. Dispose clears the LastSpurt parameter one test
 * sets and the engine loop.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The runner's motion states in the README's scene: the wall run on the wall's collider and its
	/// stumble, and the death state's three ends.
	/// </summary>
	public class MotionStateTests : IDisposable
	{
		/// <summary>
		/// Lanes sit at x -2, 0 and 2. The wall box is centred at y -0.5, z 5 with size 1 high by
		/// 10 deep, so its top is at y 0 and it spans z 0 to 10.
		/// </summary>
		private static readonly string[] MotionScene =
		{
			"State=GameState", "State:m_startMode=Game", "Track=Track", "Track/Left=Spline", "Track/Middle=Spline", "Track/Right=Spline",
			"Track/Left:localPosition=-2,0,0", "Track/Right:localPosition=2,0,0", "Track:m_laneSplines=Track/Left,Track/Middle,Track/Right",
			"Sonic=SonicController,SonicSplineTracker,MotionStateMachine", "Sonic:m_track=Track", "Sonic:m_currentSpline=Track/Middle",
			"Wall=BoxCollider", "Wall:layer=20", "Wall:localPosition=0,-0.5,5", "Wall:size=4,1,10"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public void Dispose()
		{
			PowerUps.SetParameter( PowerUps.Type.LastSpurt, 0.0f );
			EngineLoop.Clear();
		}

		private void Start( params string[] more )
		{
			SceneBuilder.Build( MotionScene.Concat( more ) );
			m_commands.Run( "frames 1" );
		}

		/// <summary>
		/// Looked up again on every read, so it always reflects the scene built by the current
		/// test.
		/// </summary>
		private static MotionStateMachine Machine
		{
			get { return SceneBuilder.FindPath( "Sonic" ).GetComponent<MotionStateMachine>(); }
		}

		[Fact]
		public void TheWallRunKeepsTheRunnerOnTheWallAndStumblesOnTheSecondMiss()
		{
			Start();
			m_commands.Run( "send Sonic RequestState MotionWallRunState" );
			m_commands.Run( "frames 10" );
			Vector3 position = SceneBuilder.FindPath( "Sonic" ).transform.position;
			// After 10 frames the runner rides 0.1 above the wall's top at y 0, four units along
			// it.
			Assert.Equal( 0.1f, position.y, 3 );
			Assert.Equal( 4f, position.z, 3 );

			// The runner leaves the wall's end (z 10) and its probe behind it at z 10.8.
			m_commands.Run( "frames 21" );
			// The first frame without the wall under the probe keeps the wall run; the next one
			// switches to a stumble and drops the runner to y 0.
			Assert.IsType<MotionWallRunState>( Machine.TopState );
			m_commands.Run( "frames 1" );
			Assert.IsType<MotionStumbleState>( Machine.TopState );
			Assert.Equal( 0f, SceneBuilder.FindPath( "Sonic" ).transform.position.y, 3 );
			// The stumble ends within 20 frames and leaves no state on top of the machine.
			m_commands.Run( "frames 20" );
			Assert.Null( Machine.TopState );
		}

		[Fact]
		public void ADeathOffersTheContinueScreenOrRespawnsOnTheLastSpurt()
		{
			Start();
			// With no last spurt, a fall death pauses into the continue screen without counting a
			// resurrection.
			m_commands.Run( "send Sonic RequestState MotionFallDeathState" );
			Assert.Equal( GameState.Mode.PauseMenu, GameState.GetMode() );
			Assert.True( GameState.IsContinueScreen );
			Assert.Equal( 0, GameState.ResurrectCount );

			// With the LastSpurt parameter at 1, the same death instead respawns the runner,
			// setting IsLastSpurt and counting one resurrection.
			m_commands.Run( "call PowerUps SetParameter LastSpurt 1" );
			m_commands.Run( "send Sonic RequestState MotionFallDeathState" );
			Assert.True( GameState.IsLastSpurt );
			Assert.Equal( 1, GameState.ResurrectCount );
		}

		[Fact]
		public void ADeathInTheTrackTutorialRewindsToTheLastPopup()
		{
			// Adds a TutorialSystem with no popup, controlling the runner.
			Start( "Tutorial=TutorialSystem", "Tutorial:m_popup=", "Tutorial:m_controller=Sonic" );
			m_commands.Run( "send Sonic RequestState MotionWallRunState" );
			m_commands.Run( "frames 30" );
			Assert.True( SceneBuilder.FindPath( "Sonic" ).transform.position.z > 10f );
			// A death past the wall's end under the tutorial does not pause: it puts the runner
			// back at z 0.33 in Game mode and restores the wall run state.
			m_commands.Run( "send Sonic RequestState MotionFallDeathState" );
			Assert.Equal( 0.33f, SceneBuilder.FindPath( "Sonic" ).transform.position.z, 2 );
			Assert.Equal( GameState.Mode.Game, GameState.GetMode() );
			Assert.IsType<MotionWallRunState>( Machine.TopState );
		}
	}
}
