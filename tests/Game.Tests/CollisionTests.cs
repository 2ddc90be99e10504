/*
 * Tests the forward power-up, the fever attack, shield placement and the ring streak, each in a
 * scene built from text lines. The constructor copies the first database file into a temp
 * persistent folder and makes DbManager again so it reads that copy. It also registers for four
 * events, whose Event_ handlers record what is heard, in order, in m_heard. Dispose unregisters
 * them, zeroes the two chao parameters the first test sets, and clears the engine loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The run's collisions, shields and ring streak in the README's scenes.
	/// </summary>
	public class CollisionTests : IDisposable
	{
		/// <summary>
		/// Three lanes are 2 apart: Left at x -2, Middle at 0, Right at 2. The runner and both
		/// Enemy objects use Middle, while Mine uses Left. All three targets are on layer 14 with
		/// box colliders.
		/// </summary>
		private static readonly string[] CollisionScene =
		{
			"State=GameState", "State:m_startMode=Game", "Run=DashMonitor", "Track=Track", "Track/Left=Spline", "Track/Middle=Spline", "Track/Right=Spline",
			"Track/Left:localPosition=-2,0,0", "Track/Right:localPosition=2,0,0", "Track:m_laneSplines=Track/Left,Track/Middle,Track/Right",
			"Sonic=SonicSplineTracker", "Sonic:m_track=Track", "Sonic:m_currentSpline=Track/Middle", "!Sonic/Forward=ForwardCollision", "Sonic/Forward:Tracker=Sonic",
			"Sonic/Fever=FeverAttackCollision", "Sonic/Fever:Tracker=Sonic",
			"Enemy=Enemy,BoxCollider", "Enemy:layer=14", "Enemy:m_track=Track", "Enemy:m_spline=Track/Middle",
			"Mine=ObstacleMine,BoxCollider", "Mine:layer=14", "Mine:m_track=Track", "Mine:m_spline=Track/Left",
			"Enemy2=Enemy,BoxCollider", "Enemy2:layer=14", "Enemy2:m_track=Track", "Enemy2:m_spline=Track/Middle",
			"Chao=ChaoManager", "Chao:m_parentTransform=Sonic", "Chao/m_chaoFrontTransform[0]=Animation", "Chao/m_chaoFrontTransform[1]=Animation",
			"Chao/m_chaoFrontTransform[2]=Animation", "Chao/m_chaoTransform[0]=Animation", "Chao/m_chaoTransform[1]=Animation", "Chao/m_chaoTransform[2]=Animation",
			"Chao:m_chaoFrontTransform[2]=", "Chao:m_chaoTransform[2]="
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private readonly List<string> m_heard = new List<string>();

		public CollisionTests()
		{
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests-collision" );
			Directory.CreateDirectory( Application.persistentDataPath );
			// Overwriting lets a rerun replace the copy left by an earlier run.
			File.Copy( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "data/file/Common/Database/database_00000001.bytes" ),
				Path.Combine( Application.persistentDataPath, "database.bytes" ), true );
			// The manager reads the database when it is made: one that an earlier test made without it is made again.
			typeof( Belletra.DbManager ).GetField( "s_instance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			Belletra.DbManager.Create();
			foreach ( string name in new[] { "OnChaoDamaged", "OnChaoRevival", "OnSonicDeath", "OnRingStreakCompleted" } )
			{
				EventDispatch.RegisterInterest( name, this );
			}
		}

		public void Dispose()
		{
			foreach ( string name in new[] { "OnChaoDamaged", "OnChaoRevival", "OnSonicDeath", "OnRingStreakCompleted" } )
			{
				EventDispatch.UnregisterInterest( name, this );
			}
			// Zeroes the parameters the first test gives Chao0 and Chao1 so they do not carry into
			// other tests.
			PowerUps.SetParameter( PowerUps.Type.ForwardEnemy, 0.0f, PowerUps.Source.Chao0 );
			PowerUps.SetParameter( PowerUps.Type.ForwardMine, 0.0f, PowerUps.Source.Chao1 );
			EngineLoop.Clear();
		}

		private void Event_OnChaoDamaged( PowerUps.Type type, PowerUps.Source source )
		{
			m_heard.Add( "OnChaoDamaged " + type + " " + source );
		}

		private void Event_OnChaoRevival( PowerUps.Type type, PowerUps.Source source )
		{
			m_heard.Add( "OnChaoRevival " + type + " " + source );
		}

		private void Event_OnSonicDeath()
		{
			m_heard.Add( "OnSonicDeath" );
		}

		private void Event_OnRingStreakCompleted()
		{
			m_heard.Add( "OnRingStreakCompleted" );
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
			return SceneBuilder.FindPath( path ).activeSelf;
		}

		[Fact]
		public void TheChaosForwardPowerUpKillsInTheRunnersLaneAndTheChaoRevivesAfterItsRecoveryTime()
		{
			SceneBuilder.Build( CollisionScene );
			// Chao0 gets ForwardEnemy and Chao1 gets ForwardMine. The Mine on the left lane
			// survives the forward trigger because the runner is in the middle lane.
			Run( "frames 1", "call DbManager Create", "call PowerUps SetParameter ForwardEnemy 1 Chao0", "call PowerUps SetParameter ForwardMine 1 Chao1",
				"send Sonic/Forward SetActive True", "send Sonic/Forward OnTriggerEnter Mine" );
			Assert.True( Active( "Mine" ) );
			Assert.Equal( 1f, PowerUps.GetParameter( PowerUps.Type.ForwardMine ) );

			Run( "send Sonic/Forward OnTriggerEnter Enemy" );
			// The enemy in the runner's lane is destroyed, the power-up goes inactive, and the
			// damage event names Chao0.
			Assert.False( Active( "Enemy" ) );
			Assert.False( PowerUps.IsActive( PowerUps.Type.ForwardEnemy ) );
			Assert.Equal( new[] { "OnChaoDamaged ForwardEnemy Chao0" }, m_heard );

			// The database's recovery time is 2 seconds; timers stand still in a spring's jump.
			Run( "event OnSpringStart Bank", "frames 70" );
			Assert.Single( m_heard );
			Run( "event OnSpringEnd", "frames 60" );
			Assert.Equal( new[] { "OnChaoDamaged ForwardEnemy Chao0", "OnChaoRevival ForwardEnemy Chao0" }, m_heard );
			// Front slot 0 shows again after the revival; slot 1 stays hidden.
			Assert.True( Active( "Sonic/Chao/m_chaoFrontTransform[0]" ) );
			Assert.False( Active( "Sonic/Chao/m_chaoFrontTransform[1]" ) );
			Assert.Equal( 1f, PowerUps.GetParameter( PowerUps.Type.ForwardEnemy ) );
		}

		[Fact]
		public void TheFeverAttackHandsAnEnemyToTheTrackerWhichDestroysItOnlyWhileDashing()
		{
			SceneBuilder.Build( CollisionScene );
			// Without a dash, the fever collision kills the runner and the enemy stays.
			Run( "frames 1", "send Sonic/Fever OnTriggerEnter Enemy" );
			Assert.True( Active( "Enemy" ) );
			Assert.Equal( new[] { "OnSonicDeath" }, m_heard );

			// During the dash, Enemy2 is destroyed but the Mine stays.
			Run( "send Run StartDash 3", "send Sonic/Fever OnTriggerEnter Enemy2", "send Sonic/Fever OnTriggerEnter Mine" );
			Assert.False( Active( "Enemy2" ) );
			Assert.True( Active( "Mine" ) );
		}

		[Fact]
		public void ShieldsStayBetweenTheRunnerAndTheCamera()
		{
			SceneBuilder.Build( new[] { "Main Camera=Camera", "Main Camera:localPosition=0,3,-6", "Sonic=SonicSplineTracker", "Sonic:localPosition=0,0,2",
				"Sonic/Shield=ShieldController", "Sonic/ChaoShield=ChaoShieldController" } );
			Run( "frames 1" );
			// 0.85 towards the camera, 8.544 away, and 0.65 up.
			Vector3 shield = SceneBuilder.FindPath( "Sonic/Shield" ).transform.position;
			Assert.Equal( 0.65f + 0.85f * 3f / 8.544f, shield.y, 3 );
			Assert.Equal( 2f - 0.85f * 8f / 8.544f, shield.z, 3 );
			// In a spring's jump, the up offset drops to 0.3 for the shield and 0.01 for the chao
			// shield; the camera part stays the same.
			Run( "event OnSpringStart Bank" );
			Assert.Equal( 0.3f + 0.85f * 3f / 8.544f, SceneBuilder.FindPath( "Sonic/Shield" ).transform.position.y, 3 );
			Assert.Equal( 0.01f + 0.85f * 3f / 8.544f, SceneBuilder.FindPath( "Sonic/ChaoShield" ).transform.position.y, 3 );
		}

		[Fact]
		public void ACompletedRingSequenceRaisesItsStreakOnceWhileTheGameRuns()
		{
			SceneBuilder.Build( new[] { "State=GameState", "Rings=RingGenerator,RingStreak", "Rings/Seq=RingSequence", "Rings/Seq:m_ringCount=3", "Render=SonicRenderManager" } );
			// Completing the three-ring sequence before the Game state raises nothing. The streak
			// event comes once, after the reset into Game.
			Run( "frames 1", "send Rings/Seq CollectRing", "send Rings/Seq CollectRing", "send Rings/Seq CollectRing" );
			Assert.Empty( m_heard );
			Run( "call GameState RequestReset Game", "frames 5" );
			Assert.Equal( new[] { "OnRingStreakCompleted" }, m_heard );
		}
	}
}
