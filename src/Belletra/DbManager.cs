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
		private static DbManager mInstance = null;

		// Each table by its name in the pack's directory.
		private Dictionary<string, DbCtrBase> mDicTable;

		private bool mIsLoaded;
		private bool mIsFailed;
		private string mLoadUrl;

		private DbManager()
		{
			mDicTable = new Dictionary<string, DbCtrBase>();
			mDicTable.Add("ability", new DbCtrAbility());
			mDicTable.Add("ability_level", new DbCtrAbilityLevel());
			mDicTable.Add("chao", new DbCtrChao());
			mDicTable.Add("character", new DbCtrCharacter());
			mDicTable.Add("character_level", new DbCtrCharacterLevel());
			mDicTable.Add("daily_mission", new DbCtrDailyMission());
			mDicTable.Add("game", new DbCtrGame());
			mDicTable.Add("item", new DbCtrItem());
			mDicTable.Add("reduction_device", new DbCtrReductionDevice());
			mDicTable.Add("road_pattern", new DbCtrRoadPattern());
			mDicTable.Add("spring_ring", new DbCtrSpringRings());
			mDicTable.Add("stage_change", new DbCtrStageChange());

			if (File.Exists(StoragePath))
			{
				mIsLoaded = Make(File.ReadAllBytes(StoragePath));
			}
		}

		public static DbManager Instance
		{
			get { return mInstance; }
		}

		public static void Create()
		{
			if (mInstance == null)
			{
				mInstance = new DbManager();
			}
		}

		/// <summary>
		/// The last download has ended, well or not.
		/// </summary>
		public bool IsLoaded
		{
			get { return mIsLoaded; }
		}

		/// <summary>
		/// The last download failed, or its file did not read.
		/// </summary>
		public bool IsFailed
		{
			get { return mIsFailed; }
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
			mIsLoaded = false;
			mIsFailed = false;
			mLoadUrl = Env.MakeFileURL("Database/" + fileName, true, Env.IsUseCdnAboutBasicFile());
			AssetBundleManager.Instance.Request(
				mLoadUrl,
				null,
				0,
				AssetBundleRequest.Type.OTHER,
				DidDownloadSuccess,
				DidDownloadFailure,
				false);
		}

		private void DidDownloadSuccess(AssetBundleResult result)
		{
			mIsFailed = !Make(result.bytes);
			if (!mIsFailed)
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllBytes(StoragePath, result.bytes);
			}
			mIsLoaded = true;
			AssetBundleManager.Instance.Unload(mLoadUrl, true);
		}

		private void DidDownloadFailure(AssetBundleResult result)
		{
			mIsLoaded = true;
			mIsFailed = true;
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

				foreach (KeyValuePair<string, DbCtrBase> table in mDicTable)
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
			return (DbCtrAbility)mDicTable["ability"];
		}

		public DbCtrAbilityLevel GetDbCtrAbilityLevel()
		{
			return (DbCtrAbilityLevel)mDicTable["ability_level"];
		}

		public DbCtrChao GetDbCtrChao()
		{
			return (DbCtrChao)mDicTable["chao"];
		}

		public DbCtrCharacter GetDbCtrCharacter()
		{
			return (DbCtrCharacter)mDicTable["character"];
		}

		public DbCtrCharacterLevel GetDbCtrCharacterLevel()
		{
			return (DbCtrCharacterLevel)mDicTable["character_level"];
		}

		public DbCtrDailyMission GetDbCtrDailyMission()
		{
			return (DbCtrDailyMission)mDicTable["daily_mission"];
		}

		public DbCtrGame GetDbCtrGame()
		{
			return (DbCtrGame)mDicTable["game"];
		}

		public DbCtrItem GetDbCtrItem()
		{
			return (DbCtrItem)mDicTable["item"];
		}

		public DbCtrReductionDevice GetDbCtrReductionDevice()
		{
			return (DbCtrReductionDevice)mDicTable["reduction_device"];
		}

		public DbCtrRoadPattern GetDbCtrRoadPattern()
		{
			return (DbCtrRoadPattern)mDicTable["road_pattern"];
		}

		public DbCtrSpringRings GetDbCtrSpringRings()
		{
			return (DbCtrSpringRings)mDicTable["spring_ring"];
		}

		public DbCtrStageChange GetDbCtrStageChange()
		{
			return (DbCtrStageChange)mDicTable["stage_change"];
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
