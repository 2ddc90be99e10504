/*
 * On Start, initializes the assigned leaderboard menu, skipping when none is assigned.
 */
using UnityEngine;

public class MenuLeaderboardInitializer : MonoBehaviour
{
  // メンバ変数
  [SerializeField]
  private MenuLeaderboard m_menuLeaderboard;

  void Start()
  {
    if (null != m_menuLeaderboard)
    {
      m_menuLeaderboard.Initialize();
    }
  }
}
