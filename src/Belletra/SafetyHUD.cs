/*
 * Drives a HUD row of five danger icons that show how many protections the player holds against
 * each hazard. While the parent object is active, Update polls power-up and shield counts every
 * frame and pushes them, with the ring count, into each Icon. Game events toggle the parent and
 * record whether the game has finished; after a death they pick a cause that UpdateEffect
 * highlights, and visibility changes are forwarded as OnClick messages. The static CauseOfDeath is
 * shared state that this class both sets and reads, and it is reset on each new game and on
 * resurrection.
 */
using UnityEngine;
using System;

namespace Belletra
{
    public class SafetyHUD : MonoBehaviour
    {
        /// <summary>
        /// Cliff through Enemy index m_icons, m_counts and m_infs. NUM equals the number of dangers
        /// (5) and None lies past it, so None never matches an icon index.
        /// </summary>
        public enum Danger
        {
            Cliff,
            Wall,
            Mine,
            Spikes,
            Enemy,

            NUM,
            None
        }
        static Danger s_causeOfDeath = Danger.None;
        public static Danger CauseOfDeath
        {
            get { return s_causeOfDeath; }
            set { s_causeOfDeath = value; }
        }


        /// <summary>
        /// Widgets for one danger: the on and off objects are always set opposite, and the optional
        /// ring object is shown only when rings alone light the icon.
        /// </summary>
        [Serializable]
        class Icon
        {
            public GameObject m_onObj;
            public GameObject m_offObj;
            public GameObject m_ringObj;
            public GameObject m_infObj;
            public GameObject m_effObj;
            public UILabel m_countLabel;

            public void Switch(bool on)
            {
                m_onObj.SetActive(on);
                m_offObj.SetActive(!on);
            }

            /// <summary>
            /// Priority is infinity, then a positive count, then rings. For example, isInfinity
            /// false, count 0 and ring 12 with a ring object lights the icon and shows the ring
            /// object; the same input with no ring object leaves the icon off.
            /// </summary>
            public void Update(bool isInfinity, int count, int ring) {
                bool up = false;
                if (isInfinity) {
                    Switch(true);
                    m_countLabel.gameObject.SetActive(false);
                    m_infObj.SetActive(true);
                }
                else {
                    m_infObj.SetActive(false);
                    if (count > 0) {
                        Switch(true);
                        m_countLabel.gameObject.SetActive(true);
						m_countLabel.text = count.ToString();
                    }
                    else {
                        m_countLabel.gameObject.SetActive(false);
                        if ((bool)m_ringObj) {
                            bool act = (ring > 0);
                            Switch(act);
                            up = act;
                        }
                        else {
                            Switch(false);
                        }
                    }
                }

                // up stays false on every path except the ring-only case, so this hides the ring
                // object whenever infinity or a count applies.
                if ((bool)m_ringObj) {
                    m_ringObj.SetActive(up);
                }
            }

            public void SetEffect(bool on) {
                m_effObj.SetActive(on);
            }
        }

        #region Unity Methods
        /// <summary>
        /// Array sizes follow the enum, so adding a danger before NUM needs a matching Icon entry
        /// in the inspector.
        /// </summary>
        const int DANGER_NUM = (int)Danger.NUM;
        [SerializeField] GameObject m_parentObj;
        [SerializeField] GameObject m_noRing;
        [SerializeField]
        Icon[] m_icons = new Icon[DANGER_NUM];
        int[] m_counts = new int[DANGER_NUM];
        bool[] m_infs = new bool[DANGER_NUM];
        bool m_isGameFinish;
        bool m_isVisible;
        bool m_isFinish;

        void Awake() {
            m_parentObj.SetActive(false);
            EventDispatch.RegisterInterest("OnNewGameStarted", this);
            EventDispatch.RegisterInterest("OnGameFinished", this);
            EventDispatch.RegisterInterest("OnGameSuspended", this);
            EventDispatch.RegisterInterest("OnHudVisibility", this);
            EventDispatch.RegisterInterest("OnGameOverHintOut", this);
        }

        void Update() {
            // Skips polling while hidden, including after suspension and after the game-over hint
            // has finished.
            if (!m_parentObj.activeSelf) return;

            m_counts[(int)Danger.Cliff] = (int)PowerUps.GetParameterView(PowerUps.Type.FallRevive);
            m_counts[(int)Danger.Wall] = (int)PowerUps.GetParameterView(PowerUps.Type.Slip);
            // Mine, Spikes and Enemy add the shield count on top of their own power-up, so one
            // shield counts toward all three icons; Cliff and Wall do not.
            m_counts[(int)Danger.Mine] = (int)PowerUps.GetParameterView(PowerUps.Type.ForwardMine) + ShieldMonitor.instance().Count;
            m_counts[(int)Danger.Spikes] = (int)PowerUps.GetParameterView(PowerUps.Type.ForwardSpikes) + ShieldMonitor.instance().Count;
            m_counts[(int)Danger.Enemy] = (int)PowerUps.GetParameterView(PowerUps.Type.ForwardEnemy) + ShieldMonitor.instance().Count;
            m_infs[(int)Danger.Cliff] = PowerUps.IsInfinity(PowerUps.Type.FallRevive);
            // Wall never shows the infinity mark.
            m_infs[(int)Danger.Wall] = false;
            // Uses the non-short-circuit |, so both queries run; an active anti power-up shows
            // infinity even with a count of zero.
            m_infs[(int)Danger.Mine] = PowerUps.IsActive(PowerUps.Type.AntiMine) |
                PowerUps.IsInfinity(PowerUps.Type.ForwardMine);
            m_infs[(int)Danger.Spikes] = PowerUps.IsActive(PowerUps.Type.AntiSpike) |
                PowerUps.IsInfinity(PowerUps.Type.ForwardSpikes);
            m_infs[(int)Danger.Enemy] = PowerUps.IsInfinity(PowerUps.Type.ForwardEnemy);

            int ring = RingStorage.numRings;
            for (int i = 0; i < DANGER_NUM; i++) {
                m_icons[i].Update(m_infs[i], m_counts[i], ring);
            }

            // The no-ring warning appears only while rings are zero or below and OnGameFinished
            // has not yet arrived.
            bool isNoRing = (ring <= 0) & !m_isGameFinish;
            m_noRing.SetActive(isNoRing);
        }

        void Event_OnNewGameStarted() {
            m_parentObj.SetActive(true);
            m_isFinish = false;
            m_isGameFinish = false;
            CauseOfDeath = Danger.None;
            UpdateEffect();
        }

        void Event_OnGameFinished() {
            m_isGameFinish = true;
        }

        void Event_OnGameSuspended() {
            m_parentObj.SetActive(false);
        }

        /// <summary>
        /// Death and resurrection update only the effect highlight. The results menu and the
        /// continue-screen pause leave visibility alone, and every other state forwards the
        /// requested visibility.
        /// </summary>
        void Event_OnHudVisibility(bool visible, HudDisplay.VisibilityState state, GameState.Mode gameState) {
            if (state == HudDisplay.VisibilityState.SonicDeath) {
                // A cause already set for this life is kept. Hint causes not mapped here leave it
                // at None, which lights all icons.
                if (CauseOfDeath == Danger.None) {
                    if (( MenuGameOverHint.CauseOfDeath == MenuGameOverHint.eCauseOfDeath.FALL )
                        | ( MenuGameOverHint.CauseOfDeath == MenuGameOverHint.eCauseOfDeath.NOTAP )) {
                        CauseOfDeath = Danger.Cliff;
                    }
                    else if (( MenuGameOverHint.CauseOfDeath == MenuGameOverHint.eCauseOfDeath.NOJUMP )
                        | ( MenuGameOverHint.CauseOfDeath == MenuGameOverHint.eCauseOfDeath.NOSPIN )
                        | ( MenuGameOverHint.CauseOfDeath == MenuGameOverHint.eCauseOfDeath.NOTURN )
                        | ( MenuGameOverHint.CauseOfDeath == MenuGameOverHint.eCauseOfDeath.POT )) {
                        CauseOfDeath = Danger.Wall;
                    }
                }
                UpdateEffect();
            }
            else if (state == HudDisplay.VisibilityState.SonicResurrection) {
                CauseOfDeath = Danger.None;
                UpdateEffect();
            }
            else if (gameState == GameState.Mode.ResultsMenu) {
            }
            else if (gameState == GameState.Mode.PauseMenu & GameState.IsContinueScreen) {
            }
            else {
                SetVisible(visible);
            }
        }

        /// <summary>
        /// Sets m_isFinish so that the next OnTweenFinished also deactivates the parent after the
        /// hide started here.
        /// </summary>
        void Event_OnGameOverHintOut() {
            m_isFinish = true;
            SetVisible(false);
        }

        void OnTweenFinished() {
            if (m_isFinish) {
                m_parentObj.SetActive(false);
                m_isFinish = false;
            }
        }

        /// <summary>
        /// Sends OnClick to components on this GameObject only on a change, because the message
        /// carries no value; m_isVisible, initially false, is the only record of the state last
        /// requested.
        /// </summary>
        void SetVisible(bool visible) {
            if (m_isVisible != visible) {
                SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                m_isVisible = visible;
            }
        }

        /// <summary>
        /// With no cause, every icon's effect is on; otherwise only the icon whose index equals the
        /// cause is lit, e.g. Wall lights icon 1 alone.
        /// </summary>
        void UpdateEffect() {
            if (CauseOfDeath == Danger.None) {
                for (int i = 0; i < DANGER_NUM; i++) {
                    m_icons[i].SetEffect(true);
                }
            }
            else {
                for (int i = 0; i < DANGER_NUM; i++) {
                    m_icons[i].SetEffect(i == (int)CauseOfDeath);
                }
            }
        }
        #endregion // Unity Methods
    } // SafetyHUD
} // Belletra
