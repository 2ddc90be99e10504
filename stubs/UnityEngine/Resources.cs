// Stand-in for the engine's Resources: loads src/Resources/<path>.<any extension>, copied beside the
// program by the build, as a TextAsset, as a Texture2D of the image's size when a texture is asked
// for, or as a prefab (see Prefab) when an object or a component is: the same asset at each load.
// Unloading frees nothing, as the stand-in keeps no memory for its assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The folder Load reads: the Resources folder beside the program.</summary>
		private static readonly string RootPath = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Resources" );

		private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

		public static Object Load( string path )
		{
			byte[] bytes = ReadFile( path );
			return bytes == null ? null : new TextAsset( bytes ) { name = Path.GetFileName( path ) };
		}

		public static Object Load( string path, Type systemTypeInstance )
		{
			if ( systemTypeInstance == typeof( GameObject ) || typeof( Component ).IsAssignableFrom( systemTypeInstance ) )
			{
				GameObject prefab = LoadPrefab( path );
				if ( prefab == null || systemTypeInstance == typeof( GameObject ) )
				{
					return prefab;
				}
				return prefab.GetComponent( systemTypeInstance );
			}
			if ( !systemTypeInstance.IsAssignableFrom( typeof( Texture2D ) ) )
			{
				Object asset = Load( path );
				return systemTypeInstance.IsInstanceOfType( asset ) ? asset : null;
			}
			byte[] bytes = ReadFile( path );
			if ( bytes == null )
			{
				return null;
			}
			Texture2D texture = new Texture2D( 8, 8 );
			texture.LoadImage( bytes );
			texture.name = Path.GetFileName( path );
			return texture;
		}

		public static void UnloadAsset( Object assetToUnload )
		{
		}

		public static void UnloadUnusedAssets()
		{
		}

		private static GameObject LoadPrefab( string path )
		{
			GameObject prefab;
			if ( !s_prefabs.TryGetValue( path, out prefab ) )
			{
				byte[] bytes = ReadFile( path );
				prefab = bytes == null ? null : Prefab.Build( Path.GetFileName( path ), bytes );
				s_prefabs[path] = prefab;
			}
			return prefab;
		}

		/// <summary>The bytes of the file of that path with any extension, or null when there is none.</summary>
		private static byte[] ReadFile( string path )
		{
			string folder = Path.Combine( RootPath, Path.GetDirectoryName( path ) );
			string file = Path.GetFileName( path );
			if ( !Directory.Exists( folder ) )
			{
				return null;
			}
			foreach ( string found in Directory.GetFiles( folder, file + ".*" ) )
			{
				if ( Path.GetFileNameWithoutExtension( found ) == file )
				{
					return File.ReadAllBytes( found );
				}
			}
			return null;
		}
	}
}
