/*
 * Shows a stage counter and an area icon that appear at the start of a run and after each spring
 * section. A new game that is not a resurrection, and OnSpringEnd, fill the label and icon through
 * UpdateHUD. OnSpringStart stores the spring type and hides the display. m_isAppear gates every
 * visibility request, so OnHudVisibility cannot show the widget between a spring start and its
 * end.
 */
using UnityEngine;
using System;
using System.Text;

namespace Belletra
{
    public class StageCountHUD : MonoBehaviour
    {
        #region Unity Methods
        [SerializeField] GameObject m_parentObj;
        [SerializeField] UILabel m_stageCount;
        [SerializeField] UISprite m_springTV;
        Vector3 m_initPos;
        SpringTV.Type m_springType;
        bool m_isVisible;
        bool m_isAppear;

        /// <summary>
        /// Indexed by the integer value of SpringTV.Type for every type except Bank, which uses
        /// s_stageName instead.
        /// </summary>
        static string[] s_springName = new string[]
        {
	        "icon_area_dn_needle",
	        "icon_area_dn_mine",
	        "icon_area_dn_enemy",
	        string.Empty,
	        "icon_area_loop_ring",
	        "icon_area_loop_perl",
        };
        /// <summary>
        /// Indexed by TrackGenerator.Instance.Subzone, which must lie in 0..2.
        /// </summary>
        static string[] s_stageName = new string[]
        {
            "icon_area_st_00",
            "icon_area_st_01",
            "icon_area_st_02",
        };
        /// <summary>
        /// Labels for stages 0..2 are fixed text; the last entry is a format string that receives
        /// the one-based stage number.
        /// </summary>
        static string[] s_stageLabel = new string[]
        {
            "STAGE_1",
            "STAGE_2",
            "STAGE_3",
            "STAGE_MORE",
        };

        void Awake()
        {
            m_parentObj.SetActive(false);
            m_initPos = transform.position;
            EventDispatch.RegisterInterest("OnNewGameStarted", this);
            EventDispatch.RegisterInterest("OnGameFinished", this);
            EventDispatch.RegisterInterest("OnGameSuspended", this);
            EventDispatch.RegisterInterest("OnHudVisibility", this);
            EventDispatch.RegisterInterest("OnSpringStart", this);
            EventDispatch.RegisterInterest("OnSpringEnd", this);
            m_isVisible = false;
            m_isAppear = false;
        }

        void Event_OnNewGameStarted()
        {
            // Only the first start of a run resets the display; after a resurrection the current
            // stage label stays.
            if (GameState.ResurrectCount == 0) {
                UpdateHUD(0, SpringTV.Type.Bank);
                m_parentObj.SetActive(true);
                m_isAppear = true;
                SetVisible(true);
            }
        }

        void Event_OnGameFinished()
        {
            m_parentObj.SetActive(false);
            m_isAppear = false;
        }

        void Event_OnGameSuspended()
        {
            Event_OnGameFinished();
        }

        void Event_OnHudVisibility(bool visible, HudDisplay.VisibilityState state, GameState.Mode gameState)
        {
            SetVisible(visible);
        }

        void Event_OnSpringStart(SpringTV.Type springType)
        {
            m_springType = springType;
            m_isAppear = false;
            SetVisible(false);
        }

        void Event_OnSpringEnd()
        {
            // TrackGenerator's spring count is passed to UpdateHUD as the zero-based stage number,
            // paired with the type stored at spring start.
            UpdateHUD(TrackGenerator.Instance.SpringCount, m_springType);
            m_parentObj.SetActive(true);
            m_isAppear = true;
            SetVisible(true);
        }

        void SetVisible(bool visible)
        {
            // While the widget has not appeared, any request is turned into a hide.
            if (!m_isAppear) {
                visible = false;
            }
            if (m_isVisible != visible) {
                SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                m_isVisible = visible;
            }
        }

        void UpdateHUD(int stageNo, SpringTV.Type springType)
        {
            if (springType == SpringTV.Type.Bank) {
                m_springTV.spriteName = s_stageName[TrackGenerator.Instance.Subzone];
            }
            else {
                m_springTV.spriteName = s_springName[(int)springType];
            }
            StringBuilder builder = new StringBuilder(32);
            // For example, stageNo 4 takes the STAGE_MORE format filled with 5, while stageNo 0
            // uses STAGE_1 as it is.
            if (stageNo < 3) {
                builder.Append(LanguageStrings.First.GetString(s_stageLabel[stageNo]));
            }
            else {
                builder.AppendFormat(LanguageStrings.First.GetString(s_stageLabel[3]), stageNo + 1);
            }
            m_stageCount.text = builder.ToString();
        }
        #endregion // Unity Methods
    } // StageCountHUD
} // Belletra
