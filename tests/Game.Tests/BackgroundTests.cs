/*
 * Checks the background's time of day and its ambient sound by building a small scene from text
 * lines, then sending it events and frame steps through a Commands runner whose output is
 * discarded. The constructor builds the scene and runs one frame, so each test starts on a fresh
 * scene whose components have already run once. Dispose turns SFX back on and clears the engine
 * loop, so the next test starts empty. The time test reads the shared materials of the scene's
 * renderers to see which skydome texture and colours the background manager applied.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The run's background in the README's scene: the time of day after its springs, and the
	/// ambient sound that fades out with the game's start and in at its end.
	/// </summary>
	public class BackgroundTests : IDisposable
	{
		/// <summary>
		/// Each colour list holds sixteen numbers, which are four RGBA colours indexed by time of
		/// day. Index 1 is (1, 0.8, 0.6, 1), the colour the first test expects on the sun light,
		/// the water and the reef after one step. m_waitTime is 2 springs per step.
		/// </summary>
		private static readonly string[] BackgroundScene =
		{
			"Run=RunModifierStorage", "BG=BGTimeManager", "BG:m_waitTime=2", "BG:m_horizonCols=1,1,1,1,1,0.8,0.6,1,0.4,0.4,0.6,1,0.2,0.2,0.4,1",
			"BG:m_scenicsCols=1,1,1,1,1,0.8,0.6,1,0.4,0.4,0.6,1,0.2,0.2,0.4,1", "BG:m_surfaceCols=1,1,1,1,1,0.8,0.6,1,0.4,0.4,0.6,1,0.2,0.2,0.4,1",
			"BG:m_coralCols=1,1,1,1,1,0.8,0.6,1,0.4,0.4,0.6,1,0.2,0.2,0.4,1", "BG:m_sunCols=1,1,1,1,1,0.8,0.6,1,0.4,0.4,0.6,1,0.2,0.2,0.4,1",
			"BG:m_skydomeMat=sky", "Sky=Renderer", "Sky:sharedMaterials=sky",
			"Reef=BuildReef,Renderer", "Reef:sharedMaterials=reef", "Reef:m_reefMaterial=reef", "Reef:m_reefCols=1,1,1,1,1,0.8,0.6,1,0.4,0.4,0.6,1,0.2,0.2,0.4,1",
			"Pieces/Water=Renderer", "Pieces/Water:sharedMaterials=water_underside_01",
			"Ambient=EnvironmentAudio,AudioSource", "Ambient:m_audioSource=Ambient", "Ambient:loop=True"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public BackgroundTests()
		{
			// Points persistent data at a temp folder, so whatever the components write during a
			// test lands there.
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests" );
			SceneBuilder.Build( BackgroundScene );
			// One frame lets the built components run their start code before any event arrives.
			m_commands.Run( "frames 1" );
		}

		public void Dispose()
		{
			// The ambient test turns SFX off through a command; turning it back on keeps that
			// switch from carrying into later tests.
			Audio.SFXEnabled = true;
			EngineLoop.Clear();
		}

		private static Material Material( string path, int index )
		{
			return SceneBuilder.FindPath( path ).GetComponent<Renderer>().sharedMaterials[index];
		}

		[Fact]
		public void TheTimeOfDayMovesOnEveryWaitTimeSpringsAndResetsOnANewGame()
		{
			// A game reset puts the time back to index 0, which shows skydome 01.
			m_commands.Run( "event OnGameReset" );
			Material sky = Material( "Sky", 0 );
			Assert.Equal( "ssh_skydome_01", sky.mainTexture.name );

			// With a wait time of 2, the first spring leaves the time at 0; the second spring and
			// the merge end move it to 1.
			m_commands.Run( "event OnSpringStart Bank" );
			Assert.Equal( 0, BGTimeManager.CurrentTime );
			m_commands.Run( "event OnSpringStart Spikes" );
			m_commands.Run( "event TrackMergeEnd" );
			Assert.Equal( 1, BGTimeManager.CurrentTime );
			Assert.Equal( 1, PowerUps.TimeOfDay );
			Assert.Equal( "ssh_skydome_02", sky.mainTexture.name );
			Assert.Equal( new Color( 1f, 0.8f, 0.6f, 1f ), SceneBuilder.FindPath( "BG/m_sunLight" ).GetComponent<Light>().color );
			Assert.Contains( "_MainColor=RGBA(1.000, 0.800, 0.600, 1.000)", Material( "Pieces/Water", 0 ).ToString() );
			Assert.Contains( "_Color=RGBA(1.000, 0.800, 0.600, 1.000)", Material( "Reef", 0 ).ToString() );

			// From time 1, six springs at two springs per step move three steps (2, 3, then 0),
			// because there are four colours per list. So the first skydome returns.
			for ( int i = 0; i < 6; ++i )
			{
				m_commands.Run( "event OnSpringStart Bank" );
			}
			Assert.Equal( 0, BGTimeManager.CurrentTime );
			Assert.Equal( "ssh_skydome_01", sky.mainTexture.name );
			// These two springs make another step toward 1, but the load fade's end resets the
			// time, so it reads 0 again.
			m_commands.Run( "event OnSpringStart Bank" );
			m_commands.Run( "event OnSpringStart Bank" );
			m_commands.Run( "event OnLoadFadeOutEnd" );
			Assert.Equal( 0, BGTimeManager.CurrentTime );
			Assert.Equal( "ssh_skydome_01", sky.mainTexture.name );
		}

		[Fact]
		public void TheAmbientSoundFadesOutAsTheGameStartsAndInWhenItEnds()
		{
			AudioSource source = SceneBuilder.FindPath( "Ambient" ).GetComponent<AudioSource>();
			// The end of a game starts the sound and fades it up: it is part way up after 20
			// frames and full by frame 60.
			m_commands.Run( "event OnGameFinished" );
			m_commands.Run( "frames 20" );
			Assert.True( source.isPlaying );
			Assert.InRange( source.volume, 0.4f, 0.5f );
			m_commands.Run( "frames 40" );
			Assert.Equal( 1f, source.volume );

			// Entering the Game state fades the volume down over the same span and then stops the
			// source.
			m_commands.Run( "event StartGameState Game" );
			m_commands.Run( "frames 20" );
			Assert.InRange( source.volume, 0.4f, 0.6f );
			m_commands.Run( "frames 40" );
			Assert.Equal( 0f, source.volume );
			Assert.False( source.isPlaying );

			// With SFX off, a finished game still starts the source, but its volume stays at 0.
			m_commands.Run( "call Audio set_SFXEnabled False" );
			m_commands.Run( "event OnGameFinished" );
			m_commands.Run( "frames 60" );
			Assert.True( source.isPlaying );
			Assert.Equal( 0f, source.volume );
		}
	}
}
