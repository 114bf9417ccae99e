/*
 * Holds one shared object, created on the first GetInstance call and kept for the rest of the run,
 * whose getters and setters store values unchecked. Its defaults are level 0, day 0, commander
 * abilities 1 and 2, ads shown, no loading delay and scene 0 to load. DifficultySelectOverlay
 * writes the day index before a level runs, and TechShopManager marks ads removed when that
 * product is granted.
 */
using System;
using System.Collections;

/// <summary>
/// What the scenes hand each other, kept in memory: the level to load and how to play it, and whether
/// ads are removed.
/// </summary>
[Serializable]
public class PersistentData
{
    [NonSerialized]
    private static PersistentData s_instance = null;

    private int m_mostRecentLevelIndex = 0;
    private int m_dayIndex = 0;
    private int m_commanderAbilityOne = 1;
    private int m_commanderAbilityTwo = 2;
    private bool m_adsRemoved = false;
    private bool m_addLoadingDelay = false;
    private int m_sceneIndexToLoad = 0;
    private Hashtable m_lastDayIndicesForLevelIds = new Hashtable();

    public static PersistentData GetInstance()
    {
        // Created lazily, so every caller gets the same object and values set in one scene are
        // read in the next.
        if (null == s_instance)
            s_instance = new PersistentData();
        return s_instance;
    }

    public virtual int GetMostRecentLevelIndex()
    {
        return m_mostRecentLevelIndex;
    }

    public virtual void SetMostRecentLevelIndex(int index)
    {
        m_mostRecentLevelIndex = index;
    }

    public virtual int GetDayIndex()
    {
        return m_dayIndex;
    }

    /// <summary>
    /// DifficultySelectOverlay sets 0 for Normal, 1 for Hard and 2 for Extreme.
    /// </summary>
    public virtual void SetDayIndex(int index)
    {
        m_dayIndex = index;
    }

    public virtual int GetCommanderAbilityOne()
    {
        return m_commanderAbilityOne;
    }

    public virtual void SetCommanderAbilityOne(int ability)
    {
        m_commanderAbilityOne = ability;
    }

    public virtual int GetCommanderAbilityTwo()
    {
        return m_commanderAbilityTwo;
    }

    public virtual void SetCommanderAbilityTwo(int ability)
    {
        m_commanderAbilityTwo = ability;
    }

    public virtual bool GetAdsRemoved()
    {
        return m_adsRemoved;
    }

    public virtual void SetAdsRemoved(bool removed)
    {
        m_adsRemoved = removed;
    }

    public virtual bool GetAddLoadingDelay()
    {
        return m_addLoadingDelay;
    }

    public virtual void SetAddLoadingDelay(bool delay)
    {
        m_addLoadingDelay = delay;
    }

    public virtual int GetSceneIndexToLoad()
    {
        return m_sceneIndexToLoad;
    }

    public virtual void SetSceneIndexToLoad(int index)
    {
        m_sceneIndexToLoad = index;
    }

    public virtual void ResetLastDayIndicesForLevelIds()
    {
        // Empties the table of last day indices; nothing else in this class touches it.
        m_lastDayIndicesForLevelIds.Clear();
    }
}
