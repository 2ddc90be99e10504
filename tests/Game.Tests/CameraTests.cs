/*
 * Checks where the main camera sits and how its clear flags change, using a scene built from text
 * lines that holds a main camera, a run camera, a runner at z 40 and a death camera aimed at that
 * runner. Events and frame steps go through a Commands runner. Each test gets a fresh scene from
 * the constructor, and Dispose clears the engine loop.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The run's cameras in the README's scene: the main camera follows the camera set through the
	/// scheduler, the death camera takes over on the runner's death and the depth clear follows.
	/// </summary>
	public class CameraTests : IDisposable
	{
		private static readonly string[] CameraScene =
		{
			"State=GameState", "State:m_startMode=Game", "Cameras=CameraScheduler", "Main Camera=Camera,CameraTypeMain,CameraDepthClear",
			"Skydome=SkydomeCamera", "RunCam=CameraType", "RunCam:localPosition=0,3,-6", "Sonic", "Sonic:localPosition=0,0,40", "DeathCam=CameraTypeDeath", "DeathCam:m_victim=Sonic"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public CameraTests()
		{
			SceneBuilder.Build( CameraScene );
			m_commands.Run( "frames 1" );
		}

		public void Dispose()
		{
			EngineLoop.Clear();
		}

		private static Transform MainCamera
		{
			get { return SceneBuilder.FindPath( "Main Camera" ).transform; }
		}

		[Fact]
		public void TheDeathCameraTakesOverOnDeathAndLooksAtTheVictim()
		{
			// The skydome camera is expected as a child of the main camera.
			Assert.NotNull( SceneBuilder.FindPath( "Main Camera/Skydome" ) );
			// Activating RunCam makes the scheduler put the main camera at RunCam's local position
			// (0, 3, -6).
			m_commands.Run( "send RunCam SetActive 0" );
			Assert.Equal( new Vector3( 0f, 3f, -6f ), MainCamera.position );
			Assert.Equal( CameraClearFlags.Nothing, MainCamera.GetComponent<Camera>().clearFlags );

			// After a death and 20 frames, the main camera is 10 units from the victim at (0, 0,
			// 40), behind and above it. It faces the victim to within a dot product of 0.999, and
			// depth clearing is switched on.
			m_commands.Run( "event OnSonicDeath" );
			m_commands.Run( "frames 20" );
			Vector3 victim = new Vector3( 0f, 0f, 40f );
			Assert.Equal( 10f, ( MainCamera.position - victim ).magnitude, 3 );
			Assert.True( MainCamera.position.z < victim.z && MainCamera.position.y > victim.y );
			Assert.True( Vector3.Dot( MainCamera.forward, ( victim - MainCamera.position ).normalized ) > 0.999f );
			Assert.Equal( CameraClearFlags.Depth, MainCamera.GetComponent<Camera>().clearFlags );

			// Resurrection returns the clear flags to Nothing at once, with no frames run.
			m_commands.Run( "event OnSonicResurrection" );
			Assert.Equal( CameraClearFlags.Nothing, MainCamera.GetComponent<Camera>().clearFlags );
		}

		[Fact]
		public void DepthIsClearedOnThePauseMenuAndNotInTheGame()
		{
			// The pause and results menus clear depth; going back to the Game state clears
			// nothing.
			m_commands.Run( "event StartGameState PauseMenu" );
			Assert.Equal( CameraClearFlags.Depth, MainCamera.GetComponent<Camera>().clearFlags );
			m_commands.Run( "event StartGameState ResultsMenu" );
			Assert.Equal( CameraClearFlags.Depth, MainCamera.GetComponent<Camera>().clearFlags );
			m_commands.Run( "event StartGameState Game" );
			Assert.Equal( CameraClearFlags.Nothing, MainCamera.GetComponent<Camera>().clearFlags );
		}
	}
}
