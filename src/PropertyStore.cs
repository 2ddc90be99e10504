using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's stored data: named values of the game, and values common to every game, each kept in
/// a file under the persistent data path. Load hands both to the listeners of OnGameDataLoaded and
/// OnCommonDataLoaded; Save first asks the listeners of the save requests to store theirs.
/// </summary>
public class PropertyStore
{
	public class Property
	{
		public string m_name;
		public string m_value;
	}

	private static readonly List<Property> s_properties = new List<Property>();
	private static readonly List<Property> s_commonProperties = new List<Property>();

	private static string GameDataPath
	{
		get { return Path.Combine( Application.persistentDataPath, "GameData.json" ); }
	}

	private static string CommonDataPath
	{
		get { return Path.Combine( Application.persistentDataPath, "CommonData.json" ); }
	}

	public static Property FindProperty( List<Property> properties, string propertyName )
	{
		return properties.Find( p => p.m_name == propertyName );
	}

	public static void Store<T>( string propertyName, T value )
	{
		StoreIn( s_properties, propertyName, value );
	}

	public static void StoreCommon<T>( string propertyName, T value )
	{
		StoreIn( s_commonProperties, propertyName, value );
	}

	private static void StoreIn<T>( List<Property> properties, string propertyName, T value )
	{
		Property property = FindProperty( properties, propertyName );
		if ( property == null )
		{
			property = new Property { m_name = propertyName };
			properties.Add( property );
		}
		property.m_value = Convert.ToString( value );
	}

	public static void Load()
	{
		Read( GameDataPath, s_properties );
		Read( CommonDataPath, s_commonProperties );
		ActiveProperties activeProperties = new ActiveProperties();
		activeProperties.PropertyList = s_properties;
		activeProperties.CommonPropertyList = s_commonProperties;
		EventDispatch.GenerateEvent( "OnCommonDataLoaded", activeProperties );
		EventDispatch.GenerateEvent( "OnGameDataLoaded", activeProperties );
	}

	public static void Save()
	{
		EventDispatch.GenerateEvent( "OnCommonDataSaveRequest" );
		EventDispatch.GenerateEvent( "OnGameDataSaveRequest" );
		Directory.CreateDirectory( Application.persistentDataPath );
		Write( GameDataPath, s_properties );
		Write( CommonDataPath, s_commonProperties );
	}

	/// <summary>
	/// Forgets every stored value, in memory and in the files.
	/// </summary>
	public static void Clear()
	{
		s_properties.Clear();
		s_commonProperties.Clear();
		File.Delete( GameDataPath );
		File.Delete( CommonDataPath );
	}

	private static void Read( string path, List<Property> properties )
	{
		properties.Clear();
		if ( !File.Exists( path ) )
		{
			return;
		}
		foreach ( KeyValuePair<string, string> entry in JsonMapper.ToObject<Dictionary<string, string>>( File.ReadAllText( path ) ) )
		{
			properties.Add( new Property { m_name = entry.Key, m_value = entry.Value } );
		}
	}

	private static void Write( string path, List<Property> properties )
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach ( Property property in properties )
		{
			values[property.m_name] = property.m_value;
		}
		File.WriteAllText( path, JsonMapper.ToJson( values ) );
	}
}
