using LitJson;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// The game's environment: the size of the layout the GUI is made for, which CustomGUI scales to
	/// the screen, and the servers the game talks to. The servers' addresses come from the setting
	/// Resources/Env/servers.
	/// </summary>
	public class Env
	{
		public const float width  = 640f;
		public const float height = 1136f;

		/// <summary>
		/// Where actions are sent: the release servers, or the ones for the application under
		/// review, which the login switches to when the server says the application's version is not
		/// its own.
		/// </summary>
		public enum ActionServerType
		{
			RELEASE,
			APPLICATION,
		}

		/// <summary>
		/// Where files come from, as for actions.
		/// </summary>
		public enum FileServerType
		{
			RELEASE,
			APPLICATION,
		}

		/// <summary>
		/// The game's version as the social platform knows it, which decides whether it may sell.
		/// </summary>
		public const string lineVersion = "1.0.0";

		public static ActionServerType actionServerType = ActionServerType.RELEASE;
		public static FileServerType   fileServerType   = FileServerType.RELEASE;

		/// <summary>
		/// When set, images are always downloaded from the server, never read from the storage.
		/// </summary>
		public static bool ForceDownloadImage { get; set; }

		/// <summary>
		/// The folder under AssetBundle/Resource/ that holds the atlas textures' bundles.
		/// </summary>
		public const string atlasTextureExportFolder = "Atlas";

		private static JsonData s_servers;

		private static JsonData Servers
		{
			get
			{
				if ( s_servers == null )
				{
					TextAsset setting = Resources.Load( "Env/servers" ) as TextAsset;
					s_servers = JsonMapper.ToObject( setting.text );
				}
				return s_servers;
			}
		}

		/// <summary>
		/// The address that actions are appended to, ending in '/'.
		/// </summary>
		public static string actionServerURL
		{
			get { return (string)Servers["action"][actionServerType.ToString()]; }
		}

		/// <summary>
		/// The address of a file: the common folder for files every platform shares, else the
		/// platform's own; from the CDN when useCdn is set, else from the file server.
		/// </summary>
		public static string MakeFileURL( string path, bool common, bool useCdn = false )
		{
			string root = useCdn ? (string)Servers["cdn"] : (string)Servers["file"][fileServerType.ToString()];
			return root + ( common ? "Common/" : "Standalone/" ) + path;
		}

		/// <summary>
		/// The folder that downloaded files are stored in, ending in '/'.
		/// </summary>
		public static string GetStorageRootPath()
		{
			return Application.persistentDataPath + "/";
		}

		/// <summary>
		/// What precedes a file's folder (Common/ or the platform's) in its address: the file
		/// server's and the CDN's roots. A stored file keeps the rest of its address as its path
		/// under the storage root.
		/// </summary>
		public static string[] GetURLSeparator()
		{
			return new string[] { (string)Servers["file"][fileServerType.ToString()], (string)Servers["cdn"] };
		}

		/// <summary>
		/// The address of the stored copy of a file, as a file:// URL that WWW reads.
		/// </summary>
		public static string MakeStorageFilePath( string path, bool common )
		{
			return "file://" + GetStorageRootPath() + ( common ? "Common/" : "Standalone/" ) + path;
		}

		/// <summary>
		/// The basic data files (parameters, update list, messages) come from the CDN.
		/// </summary>
		public static bool IsUseCdnAboutBasicFile()
		{
			return true;
		}
	}
}
