// Stand-in for the engine's PlayerPrefs: named ints and strings, kept in the file PlayerPrefs.txt
// under Application.persistentDataPath when saved.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_values;
		private static string s_loadedFrom;

		private static string FilePath
		{
			get { return Path.Combine( Application.persistentDataPath, "PlayerPrefs.txt" ); }
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if ( s_values == null || s_loadedFrom != FilePath )
				{
					s_loadedFrom = FilePath;
					s_values = new Dictionary<string, string>();
					if ( File.Exists( s_loadedFrom ) )
					{
						foreach ( string line in File.ReadAllLines( s_loadedFrom ) )
						{
							string[] pair = line.Split( '=' );
							s_values[Uri.UnescapeDataString( pair[0] )] = Uri.UnescapeDataString( pair[1] );
						}
					}
				}
				return s_values;
			}
		}

		public static int GetInt( string key, int defaultValue = 0 )
		{
			string value;
			int number;
			return Values.TryGetValue( key, out value ) && int.TryParse( value, out number ) ? number : defaultValue;
		}

		public static void SetInt( string key, int value )
		{
			Values[key] = value.ToString();
		}

		public static string GetString( string key, string defaultValue = "" )
		{
			string value;
			return Values.TryGetValue( key, out value ) ? value : defaultValue;
		}

		public static void SetString( string key, string value )
		{
			Values[key] = value;
		}

		public static void DeleteKey( string key )
		{
			Values.Remove( key );
		}

		/// <summary>
		/// Unity also writes preferences to disk when the application quits, but this stub writes
		/// them to PlayerPrefs.txt only when Save is called.
		/// </summary>
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach ( KeyValuePair<string, string> pair in Values )
			{
				lines.Add( Uri.EscapeDataString( pair.Key ) + "=" + Uri.EscapeDataString( pair.Value ) );
			}
			Directory.CreateDirectory( Application.persistentDataPath );
			File.WriteAllLines( FilePath, lines );
		}
	}
}
