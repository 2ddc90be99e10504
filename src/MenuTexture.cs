/*
 * Shows a downloaded texture on one UITexture. Enabling loads the configured default id through
 * DLCManager's reference-counted loader. Disabling releases that id again, but only when cache
 * clearing is set. The id is kept only after a load succeeds, so UnloadTexture releases nothing
 * for a load that failed or has not finished.
 */
using UnityEngine;

using Belletra;

public class MenuTexture : MonoBehaviour
{
    [SerializeField] private UITexture m_texture      = null;       // テクスチャー
    [SerializeField] private int       m_defaultId    = -1;         // デフォルト読み込みアセット
    [SerializeField] private bool      m_cacheClear   = false;      // クリアフラグ

    private int m_textureId = 0; // テクスチャーID

    /// <summary>
    /// テクスチャー変更
    /// </summary>
    public void SetLoadTexture(int id)
    {
        DLCManager.LoadWithRefCnt(id, delegate(AssetBundleResult result)
        {
            Texture tex = result.Texture;
            SetTexture(tex);

            // Set only in the success callback; the empty failure callback leaves the previous id
            // and texture in place.
            m_textureId = id;
        }, delegate(AssetBundleResult result)
        {
        });
    }

    /// <summary>
    /// テクスチャー解放
    /// </summary>
    public void UnloadTexture()
    {
        if (m_cacheClear && m_textureId > 0)
        {
            DLCManager.UnloadWithRefCnt(m_textureId);
            m_textureId = 0;
        }
    }

    /// <summary>
    /// テクスチャー変更
    /// </summary>
    public void SetTexture(Texture tex)
    {
        if (m_texture != null)
        {
            if (tex != null)
            {
                m_texture.mainTexture = tex;
                m_texture.enabled     = true;

            }
            else
            {
                m_texture.enabled = false;
            }
        }
    }

    private void OnEnable()
    {
        // Ids of 0 or below, including the default -1, load nothing.
        if (m_defaultId > 0)
        {
            SetLoadTexture(m_defaultId);
        }
    }

    private void OnDisable()
    {
        UnloadTexture();
    }
}
