using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Belletra
{
	/// <summary>
	/// The database: one packed file from the file server, whose directory names each table and its
	/// byte range. Layout, little-endian: an Int32 table count, then per table an Int16 byte length
	/// and the UTF-16 name, an Int32 offset and an Int32 size; the tables' records follow. The last
	/// good download is kept in the player's data folder and read again when the manager is made.
	/// </summary>
	public class DbManager
	{
		private static DbManager s_instance = null;

		// Each table by its name in the pack's directory.
		private Dictionary<string, DbCtrBase> m_tables;

		private bool m_isLoaded;
		private bool m_isFailed;
		private string m_loadUrl;

		private DbManager()
		{
			m_tables = new Dictionary<string, DbCtrBase>();
			m_tables.Add("ability", new DbCtrAbility());
			m_tables.Add("ability_level", new DbCtrAbilityLevel());
			m_tables.Add("chao", new DbCtrChao());
			m_tables.Add("character", new DbCtrCharacter());
			m_tables.Add("character_level", new DbCtrCharacterLevel());
			m_tables.Add("daily_mission", new DbCtrDailyMission());
			m_tables.Add("game", new DbCtrGame());
			m_tables.Add("item", new DbCtrItem());
			m_tables.Add("reduction_device", new DbCtrReductionDevice());
			m_tables.Add("road_pattern", new DbCtrRoadPattern());
			m_tables.Add("spring_ring", new DbCtrSpringRings());
			m_tables.Add("stage_change", new DbCtrStageChange());

			if (File.Exists(StoragePath))
			{
				m_isLoaded = Make(File.ReadAllBytes(StoragePath));
			}
		}

		public static DbManager Instance
		{
			get { return s_instance; }
		}

		public static void Create()
		{
			if (s_instance == null)
			{
				s_instance = new DbManager();
			}
		}

		/// <summary>
		/// The last download has ended, well or not.
		/// </summary>
		public bool IsLoaded
		{
			get { return m_isLoaded; }
		}

		/// <summary>
		/// The last download failed, or its file did not read.
		/// </summary>
		public bool IsFailed
		{
			get { return m_isFailed; }
		}

		private static string StoragePath
		{
			get { return Path.Combine(Application.persistentDataPath, Constants.FILE_DATABASE + ".bytes"); }
		}

		/// <summary>
		/// Downloads the version that the update list names.
		/// </summary>
		public void ReDownload()
		{
			Download(FileVersionManager.Instance.GetInfo(Constants.FILE_DATABASE).serverName);
		}

		/// <summary>
		/// Downloads the file of the default name.
		/// </summary>
		public void DefaultDownload()
		{
			Download(ServerParam.databaseDefaultFileName);
		}

		private void Download(string fileName)
		{
			m_isLoaded = false;
			m_isFailed = false;
			m_loadUrl = Env.MakeFileURL("Database/" + fileName, true, Env.IsUseCdnAboutBasicFile());
			AssetBundleManager.Instance.Request(
				m_loadUrl,
				null,
				0,
				AssetBundleRequest.Type.OTHER,
				DidDownloadSuccess,
				DidDownloadFailure,
				false);
		}

		private void DidDownloadSuccess(AssetBundleResult result)
		{
			m_isFailed = !Make(result.bytes);
			if (!m_isFailed)
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllBytes(StoragePath, result.bytes);
			}
			m_isLoaded = true;
			AssetBundleManager.Instance.Unload(m_loadUrl, true);
		}

		private void DidDownloadFailure(AssetBundleResult result)
		{
			m_isLoaded = true;
			m_isFailed = true;
		}

		/// <summary>
		/// Reads the pack's directory and hands each table its range; a table the pack does not
		/// hold is left empty. False when the file ends before its directory or a table does.
		/// </summary>
		private bool Make(byte[] bytes)
		{
			try
			{
				int index = 0;
				int count = Utility.GetValueInt32(bytes, ref index);
				Dictionary<string, DbPackFileInfo> dicInfo = new Dictionary<string, DbPackFileInfo>();
				for (int i = 0; i < count; i++)
				{
					int length = Utility.GetValueInt16(bytes, ref index);
					string name = System.Text.Encoding.Unicode.GetString(bytes, index, length);
					index += length;
					int offset = Utility.GetValueInt32(bytes, ref index);
					int size = Utility.GetValueInt32(bytes, ref index);
					dicInfo[name] = new DbPackFileInfo(offset, size);
				}

				foreach (KeyValuePair<string, DbCtrBase> table in m_tables)
				{
					DbPackFileInfo fileInfo;
					dicInfo.TryGetValue(table.Key, out fileInfo);
					table.Value.Clear();
					table.Value.Make(bytes, fileInfo);
				}
				return true;
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("DbManager: the database does not read: " + e.Message);
				return false;
			}
		}

		public DbCtrAbility GetDbCtrAbility()
		{
			return (DbCtrAbility)m_tables["ability"];
		}

		public DbCtrAbilityLevel GetDbCtrAbilityLevel()
		{
			return (DbCtrAbilityLevel)m_tables["ability_level"];
		}

		public DbCtrChao GetDbCtrChao()
		{
			return (DbCtrChao)m_tables["chao"];
		}

		public DbCtrCharacter GetDbCtrCharacter()
		{
			return (DbCtrCharacter)m_tables["character"];
		}

		public DbCtrCharacterLevel GetDbCtrCharacterLevel()
		{
			return (DbCtrCharacterLevel)m_tables["character_level"];
		}

		public DbCtrDailyMission GetDbCtrDailyMission()
		{
			return (DbCtrDailyMission)m_tables["daily_mission"];
		}

		public DbCtrGame GetDbCtrGame()
		{
			return (DbCtrGame)m_tables["game"];
		}

		public DbCtrItem GetDbCtrItem()
		{
			return (DbCtrItem)m_tables["item"];
		}

		public DbCtrReductionDevice GetDbCtrReductionDevice()
		{
			return (DbCtrReductionDevice)m_tables["reduction_device"];
		}

		public DbCtrRoadPattern GetDbCtrRoadPattern()
		{
			return (DbCtrRoadPattern)m_tables["road_pattern"];
		}

		public DbCtrSpringRings GetDbCtrSpringRings()
		{
			return (DbCtrSpringRings)m_tables["spring_ring"];
		}

		public DbCtrStageChange GetDbCtrStageChange()
		{
			return (DbCtrStageChange)m_tables["stage_change"];
		}

		/// <summary>
		/// The highest level of the character of that id.
		/// </summary>
		public int GetDbCharacterMaxLevel(int id)
		{
			return GetDbCtrCharacterLevel().GetDbCharacterMaxLevelById(id);
		}
	}
}
