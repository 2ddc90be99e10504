// Stand-in for the engine's Resources: loads src/Resources/<path>.<any extension>, copied beside the
// program by the build, as a TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The folder Load reads: the Resources folder beside the program.</summary>
		private static readonly string RootPath = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Resources" );

		public static Object Load( string path )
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
					return new TextAsset( File.ReadAllBytes( found ) ) { name = file };
				}
			}
			return null;
		}

		public static Object Load( string path, Type systemTypeInstance )
		{
			Object asset = Load( path );
			return systemTypeInstance.IsInstanceOfType( asset ) ? asset : null;
		}
	}
}
