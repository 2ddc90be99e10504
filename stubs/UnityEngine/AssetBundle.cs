// Stand-in for the engine's AssetBundle: a zip of named assets, each read by its file name without the
// extension; a .png is a Texture2D, a .prefab a GameObject (see Prefab), any other file a TextAsset.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private readonly List<KeyValuePair<string, byte[]>> m_entries = new List<KeyValuePair<string, byte[]>>();
		private readonly List<Object> m_loaded = new List<Object>();

		/// <summary>The bundle a download holds, or null when its bytes are no zip.</summary>
		internal static AssetBundle FromZip( byte[] bytes )
		{
			if ( bytes == null || bytes.Length < 4 || bytes[0] != 'P' || bytes[1] != 'K' )
			{
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			using ( ZipArchive zip = new ZipArchive( new MemoryStream( bytes ), ZipArchiveMode.Read ) )
			{
				foreach ( ZipArchiveEntry entry in zip.Entries )
				{
					using ( MemoryStream data = new MemoryStream() )
					{
						entry.Open().CopyTo( data );
						bundle.m_entries.Add( new KeyValuePair<string, byte[]>( entry.FullName, data.ToArray() ) );
					}
				}
			}
			return bundle;
		}

		/// <summary>The first asset of the bundle.</summary>
		public Object mainAsset
		{
			get { return m_entries.Count > 0 ? Load( Path.GetFileNameWithoutExtension( m_entries[0].Key ) ) : null; }
		}

		/// <summary>The asset of that name, or null; loading it again gives the same asset.</summary>
		public Object Load( string name )
		{
			Object loaded = m_loaded.Find( asset => asset.name == name );
			if ( loaded != null )
			{
				return loaded;
			}
			foreach ( KeyValuePair<string, byte[]> entry in m_entries )
			{
				if ( Path.GetFileNameWithoutExtension( entry.Key ) != name )
				{
					continue;
				}
				Object asset;
				if ( Path.GetExtension( entry.Key ).ToLowerInvariant() == ".png" )
				{
					Texture2D texture = new Texture2D( 8, 8 );
					texture.LoadImage( entry.Value );
					asset = texture;
				}
				else if ( Path.GetExtension( entry.Key ).ToLowerInvariant() == ".prefab" )
				{
					asset = Prefab.Build( name, entry.Value );
				}
				else
				{
					asset = new TextAsset( entry.Value );
				}
				asset.name = name;
				m_loaded.Add( asset );
				return asset;
			}
			return null;
		}

		/// <summary>Frees the bundle; with unloadAllLoadedObjects, the assets loaded from it are destroyed too.</summary>
		public void Unload( bool unloadAllLoadedObjects )
		{
			if ( unloadAllLoadedObjects )
			{
				foreach ( Object asset in m_loaded )
				{
					Destroy( asset );
				}
			}
			m_loaded.Clear();
			m_entries.Clear();
		}
	}
}
