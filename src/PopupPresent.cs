/*
 * Shows a present popup whose item image, message and count come from queued entries. SetContent
 * pushes an entry onto a stack and starts a coroutine that waits one frame, then UpdateContent
 * reads whichever entry is on top at that moment and passes it to UpdateInfoFromId. A positive id
 * starts an asynchronous DLC load whose callbacks fill the widgets only if their entry is still on
 * top; any other id fills them at once with the image hidden. Nothing updates unless the game
 * object is active and all four checked inspector references are assigned.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Belletra;

public class PopupPresent : PopupBase
{
    #region ▼Inspector
    [SerializeField]
    private UILabel m_messageLabel;
    [SerializeField]
    private UITexture m_image;
    [SerializeField]
    private NumImageWithCross m_numImage;
    [SerializeField]
    private UISprite[] m_bgGlow;
    [SerializeField]
    private GameObject m_okButton;
    #endregion

    #region ▼Private variables
    /// <summary>
    /// Initial capacity of the entry stack and length of the lazily built entry pool.
    /// </summary>
    private const int ContentPoolSize = 10;

    private int m_dlcId = 0;
    private bool m_dlcLoading = false;

    private bool m_dlcLoaded = false;

    /// <summary>
    /// Entries accumulate here and only the top one, the most recent push, is ever read.
    /// </summary>
    private Stack<Content> m_stackedContent = new Stack<Content>(ContentPoolSize);
    private Content[] m_contentPool = null;
    #endregion

    // コンストラクタ ============================================================
    public PopupPresent()
    {
    }

    // インターフェース ============================================================
    /// <summary>画像のテクスチャを登録</summary>
    public void SetImage(Texture tex)
    {
        // With no image widget assigned, the glow sprites are left untouched too.
        if (m_image != null)
        {
            bool activeState = false; // テクスチャ有無で状態を変える

            // A null texture leaves the previous mainTexture in place but hides both the image and
            // the glow.
            if (tex != null) {
                m_image.mainTexture = tex;
                activeState = true;
            }
            else activeState = false;

            m_image.active = activeState;

            if (m_bgGlow != null) {
                for (int i=0; i < m_bgGlow.Length; ++i) {
                    m_bgGlow[i].enabled = activeState;
                }
            }
        }
    }

    /// <summary>メッセージを登録</summary>
    public void SetMessage(string text)
    {
        if (null != m_messageLabel) {
            // A null message is not equal to the empty string, so it is assigned and keeps the
            // label shown; only "" hides it.
            if (string.Empty != text) {
                m_messageLabel.text = text;
                m_messageLabel.active = true;
            }
            else {
                m_messageLabel.active = false;
            }
        }
    }

    /// <summary>数字画像を登録</summary>
    public void SetNum(int num)
    {
        if (null != m_numImage) {
            m_numImage.Num = num;
            m_numImage.enabled = true;
        }
    }

    // SetContentメソッド群
    // 注記・ロードを待って表示されるシステムなので、全ての値がそろった時点で
    // 「登録した順序」に「表示する」操作をする事で正常な順序での表示を保証する
    public void SetContent(string message, int id, int num)
    {
        SetContent(message, id, num, true);
    }

    public void SetContent(string message, int id, int num, bool enableOkBtn)
    {
        Content content = new Content();

        content.m_active = true;

        content.m_message = message;
        content.m_id = id;
        content.m_num = num;

        content.m_enableOkBtn = enableOkBtn;

        // Pushing before the coroutine starts keeps the stack non-empty when it is peeked; two
        // calls in one frame both end up showing the second entry, because each coroutine peeks
        // only after its one-frame wait.
        m_stackedContent.Push(content);

        StartCoroutine(StartPendingActivation());
    }

    // プライベート関数 ============================================================
    private Content GetFreeContent()
    {
        // The pool is built on first request; an entry counts as free while m_active is false, and
        // null comes back when all ten are in use.
        if (m_contentPool == null) {
            InitialiseContentPool();
        }

        for (int i = 0; i < m_contentPool.Length; ++i) {
            if (!m_contentPool[i].m_active) {
                return m_contentPool[i];
            }
        }
        return null;
    }

    private void InitialiseContentPool() {
        m_contentPool = new Content[ContentPoolSize];
        for (int i = 0; i < m_contentPool.Length; ++i) {
            m_contentPool[i] = new Content();
        }
    }

    private IEnumerator StartPendingActivation()
    {
        yield return null;

        UpdateContent();

        yield break;
    }

    private void UpdateContent()
    {
        // On an inactive object, or with any widget reference missing, the entry stays queued but
        // nothing is displayed.
        if (!gameObject.active) {
            return;
        }

        if (null == m_messageLabel
         || null == m_image
         || null == m_numImage
         || null == m_okButton)
        {
            return;
        }

        // スタックの先頭にある要素をセット
        Content content = m_stackedContent.Peek();
        UpdateInfoFromId(content);
    }

    // ID別のアイテム情報を登録
    private void UpdateInfoFromId(Content content)
    {
        // Only ids above zero load an image; zero and negatives go straight to the else branch
        // with the image hidden.
        if (0 < content.m_id) {
            // 非同期ロードの処理が入る可能性があるので、テクスチャがあるかどうかでメソッド内部で
            // 表示物の状態を変える
            m_dlcId = content.m_id;
            m_dlcLoading = true;
            m_dlcLoaded = false;
            // Both callbacks capture this entry, so a load that finishes after a newer entry was
            // pushed leaves the display alone.
            DLCManager.LoadWithRefCnt(m_dlcId,
                delegate(AssetBundleResult result)
                {
                    if (m_stackedContent.Peek() != content) {
                        return;
                    }
                    // 取得したFileIDがゼロ以上なら読込館序成功しているので
                    // テクスチャが存在するので、見えるようにする
                    Texture tex = result.Texture;
                    SetImage(tex);
                    SetMessage(content.m_message);
                    SetNum(content.m_num);

                    m_dlcLoading = false;
                    m_dlcLoaded = true;
                },
                delegate(AssetBundleResult result)
                {
                    if (m_stackedContent.Peek() != content) {
                        return;
                    }
                    // On failure the image is not touched, so whatever SetImage last set stays
                    // visible or hidden.
                    SetMessage(content.m_message);
                    SetNum(content.m_num);

                    m_dlcLoading = false;
                    m_dlcLoaded = true;
                }
            );
        }
        else {
            SetImage(null);
            SetMessage(content.m_message);
            SetNum(content.m_num);
        }
    }

    private class Content
    {
        public bool m_active;
        public string m_message;
        public int m_id;
        public int m_num;
        public bool m_enableOkBtn;
    }
}
