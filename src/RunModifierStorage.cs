/*
 * Scene singleton for run-modifier state, holding audio clips, the chosen slot items with their
 * cost, a requested store group and id, and a 100-slot pattern of golden enemies.
 * ResetGoldenEnemies spreads the GoldEnemy power-up parameter, read as a percentage, over the
 * pattern, and IsNextEnemyGolden steps a counter through that pattern in a cycle. The static
 * members that use instance() depend on Start having run, since that is the only place the
 * singleton is assigned.
 */
using UnityEngine;
using System.Collections.Generic;


public class RunModifierStorage : MonoBehaviour
{
    const int GoldenEnemyArraySize = 100;
    static RunModifierStorage m_singleton;
    int m_goldenEnemyCounter;
    bool[] m_goldenEnemies = new bool[GoldenEnemyArraySize];
    [SerializeField]
    AudioClip m_goldenEnemyKillAudio;
    [SerializeField]
    AudioClip m_ringStreakAudio;
    [SerializeField]
    AudioClip m_ringStreakMissAudio;
    bool[] m_activeModifiers = new bool[ServerConstants.RunModifierNum];
    static List<MenuItemInfo> m_slotItem = new List<MenuItemInfo>();
    public static List<MenuItemInfo> SlotItem
    {
        get { return m_slotItem; }
    }

    /// <summary>
    /// Adds the Cost of only those slot items the player owns none of, because items already owned
    /// are not charged.
    /// </summary>
    public static int TotalCost
    {
        get
        {
            int total = 0;
            for (int idx=0;idx<m_slotItem.Count;idx++)
            {
                int ownedCount = ServerInterface.PlayerState.GetNumItemById(m_slotItem[idx].ItemId);
                if (ownedCount <=0)
                {
                    total += m_slotItem[idx].Cost;
                }
            }

            return total;
        }
    }

    /// <summary>
    /// Starts with capacity for 10 IDs and grows past that as needed.
    /// </summary>
    static List<int> s_useItemID = new List<int>(10);
    public static List<int> UseItemIDList { get { return s_useItemID; } } 

    /// <summary>
    /// Starts as Illegal until a caller sets a group.
    /// </summary>
    static StoreContent.emGroup m_requestedStoreGroup = StoreContent.emGroup.Illegal;
    public static StoreContent.emGroup RequestedStoreGroup
    {
        get
        {
            return m_requestedStoreGroup;
        }
        set
        {
            m_requestedStoreGroup = value;
        }
    }

    static int m_requestedStoreId = 0;
    public static int RequestedStoreId
    {
        get
        {
            return m_requestedStoreId;
        }
        set
        {
            m_requestedStoreId = value;
        }
    }

    public static AudioClip RingStreakAudio { get { return instance().m_ringStreakAudio; } }
    public static AudioClip RingStreakMissAudio { get { return instance().m_ringStreakMissAudio; } }

    public static AudioClip GoldenEnemyKillAudio { get { return instance().m_goldenEnemyKillAudio; } }

    public static bool IsNextEnemyGolden { get {return instance().GetNextEnemyIsGolden();}}

    public static void ResetGoldenEnemies()
    {
        instance().ResetGoldenEnemiesInner();
    }

    void Start()
    {
        m_singleton = this;
    }
  
    static RunModifierStorage instance()
    {
        return m_singleton;
    }

    void ResetGoldenEnemiesInner()
    {
        for (int idx = 0; idx < GoldenEnemyArraySize; idx++)
        {
            m_goldenEnemies[idx] = false;
        }

        if (!PowerUps.IsActive(PowerUps.Type.GoldEnemy))
        {
            return;
        }

        // Turns the parameter into a count per 100 enemies, with the cast cutting off any
        // fraction; for example 0.255 becomes 25.
        int goldenEnemyLevel = (int)(PowerUps.GetParameter(PowerUps.Type.GoldEnemy) * 100.0f);

        // A level of 100 or more makes every enemy golden, so the spreading loop below is skipped.
        if (goldenEnemyLevel >= GoldenEnemyArraySize)
        {
            for (int idx = 0; idx < GoldenEnemyArraySize; idx++)
            {
                m_goldenEnemies[idx] = true;
            }
            return;
        }

        // Marks slots by stepping 29 from slot 3, and on a clash steps 3 at a time to the next
        // free slot; for level 3 this marks slots 3, 32 and 61. The search always ends because
        // fewer than 100 slots are marked, and a step of 3 reaches every slot of 100.
        int slot = 3;
        for (int idx = 0; idx < goldenEnemyLevel; idx++)
        {
            m_goldenEnemies[slot] = true;
            slot = (slot + 29) % GoldenEnemyArraySize;
            while (m_goldenEnemies[slot])
            {
                slot = (slot + 3) % GoldenEnemyArraySize;
            }
        }
    }

    bool GetNextEnemyIsGolden()
    {
        if (!PowerUps.IsActive(PowerUps.Type.GoldEnemy))
        {
            return false;
        }

        // The counter goes up before it is read, and ResetGoldenEnemies does not clear it, so the
        // first enemy after a reset uses whatever position the counter has reached.
        m_goldenEnemyCounter++;

        return m_goldenEnemies[m_goldenEnemyCounter % GoldenEnemyArraySize];
    }
}
