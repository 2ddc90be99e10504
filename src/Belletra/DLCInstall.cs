/*
 * Downloads a fixed list of DLC assets one at a time from a Unity coroutine. Execute walks the
 * static list and asks DLCManager.Instance to load each entry, either by id or by type and name.
 * It then yields once per frame until either callback clears the shared m_isLoading flag. After
 * each wait it passes the returned key to UnloadWithCancel before starting the next entry, so
 * loads never overlap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belletra
{
    public class DLCInstall : MonoBehaviour
    {
        /// <summary>
        /// One entry to install, either a numeric id or a type plus name; an m_id of -1 marks the
        /// type and name form, which Execute detects with m_id &lt; 0.
        /// </summary>
        class InstallData
        {
            public int m_id;
            public string m_name;
            public DLCManager.Type m_type;

            public InstallData( int id )
            {
                m_id = id;
            }

            public InstallData( DLCManager.Type type, string name )
            {
                m_id = -1;
                m_name = name;
                m_type = type;
            }
        }

        /// <summary>
        /// Set before each load and cleared by either callback; Execute polls it every frame, so
        /// the loop waits until a callback has run.
        /// </summary>
        bool m_isLoading;

        /// <summary>
        /// Processed in array order; every entry here uses the type and name constructor, so each
        /// one goes through the name-based Load overload.
        /// </summary>
        static InstallData[] s_installList = {
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_STAGE,"/Track/SeasideHill/Grass"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_STAGE,"/Track/SeasideHill/Temple"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_STAGE,"/Track/SeasideHill/Beach"),

            // 障害物
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_STAGE,"/Obstacles/SeasideHill/Grass"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_STAGE,"/Obstacles/SeasideHill/Temple"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_STAGE,"/Obstacles/SeasideHill/Beach"),

            // テクスチャ
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_TEX,"ssh_grass_01_d"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_TEX,"ssh_temple_01_d"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_TEX,"ssh_beach_01_d_01"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_TEX,"ssh_beach_01_d_02"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_TEX,"ssh_beach_01_d_03"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_TEX,"ssh_beach_01_d_04"),

            // キャラクタ
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA,"Eggman_0"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA,"Eggman_1"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA,"Eggman_2"),
            new InstallData(DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA,"Eggman_3"),
        };

        /// <summary>
        /// Must be driven as a coroutine. If a callback runs inside Load itself, the flag is
        /// already false and that entry does not wait a frame.
        /// </summary>
        public IEnumerator Execute()
        {
            for (int i = 0;i < s_installList.Length;i++)
            {
                var data = s_installList[i];
                string key = null;

                m_isLoading = true;
                if (data.m_id < 0)
                {
                    key = DLCManager.Instance.Load(data.m_type, data.m_name, DidDownloadSuccess, DidDownloadFailure);
                }
                else
                {
                    key = DLCManager.Instance.Load(data.m_id, DidDownloadSuccess, DidDownloadFailure);
                }

                while (m_isLoading)
                {
                    yield return null;
                }

                // Releases the entry once its callback has run, whether it succeeded or failed,
                // before the loop moves to the next index.
                DLCManager.Instance.UnloadWithCancel(key);
            }
        }

        private void DidDownloadSuccess(AssetBundleResult result)
        {
            m_isLoading = false;
        }

        private void DidDownloadFailure(AssetBundleResult result)
        {
            // Failure clears the flag just as success does, so the loop continues to the next
            // entry without retrying this one.
            m_isLoading = false;
        }

    }
}
