/*
 * Runs the level-select map as a snapping scroll list, using one Level entry for each list item.
 * Awake caches the list, and Start launches Init, which registers the snap handler once and
 * scrolls to the level stored in PersistentData. Each snap updates the name label and turns the
 * map arrows on or off. Selecting a level stores its index. Levels from index 2 up go to
 * difficulty select, and lower ones go straight to RunLevel, which records the scene and opens the
 * loading screen.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Level
{
    public string m_name;
    public int m_sceneIndex;
}

[Serializable]
public class LevelList : MonoBehaviour
{
    public MainMenu m_mainMenu;
    public Level[] m_levels;
    public SpriteText m_levelNameLabel;
    public UIButton m_mapBackwardArrow;
    public UIButton m_mapForwardArrow;

    private UIScrollList m_thisList;
    /// <summary>
    /// Guards the snap-delegate registration so a repeated Init does not add the handler to the
    /// list twice.
    /// </summary>
    private bool m_itemSnappedDelegateAdded = false;

    public virtual void Awake()
    {
        m_itemSnappedDelegateAdded = false;
        m_thisList = (UIScrollList)GetComponent(typeof(UIScrollList));
    }

    public virtual void Start()
    {
        StartCoroutine_Auto(Init());
    }

    public virtual IEnumerator Init()
    {
        if (!m_itemSnappedDelegateAdded)
        {
            m_itemSnappedDelegateAdded = true;
            m_thisList.AddItemSnappedDelegate(MyItemSnappedDelegate);
        }

        // The scroll to the stored level happens one frame after Start instead of within it.
        yield return null;
        m_thisList.ScrollToItem(PersistentData.GetInstance().GetMostRecentLevelIndex(), 0f);
    }

    public virtual void LevelSelected()
    {
        PersistentData.GetInstance().SetMostRecentLevelIndex(m_thisList.SelectedItem.Index);
    
        // Indices 0 and 1 skip the difficulty overlay. For example, index 2 hides the levels menu
        // and shows difficulty select, while index 1 calls RunLevel directly.
        if (m_thisList.SelectedItem.Index > 1) {
            m_mainMenu.HideLevelsMenu();
            m_mainMenu.m_difficultySelectOverlay.DisplayDifficultySelect();
        }
        else
            RunLevel();
    }

    public virtual void MapForward()
    {
        // No bounds check is made here. At the ends, the snap handler has already disabled the
        // arrow that would step past the first or last item.
        m_thisList.ScrollToItem(m_thisList.SnappedItem.Index + 1, 0.25f);
    }

    public virtual void MapBackward()
    {
        m_thisList.ScrollToItem(m_thisList.SnappedItem.Index - 1, 0.25f);
    }

    public virtual void MyItemSnappedDelegate(IUIListObject item)
    {
        // The list item index is used directly as an index into m_levels, so the list must not
        // have more items than m_levels has entries.
        m_levelNameLabel.Text = m_levels[item.Index].m_name;

        m_mapBackwardArrow.controlIsEnabled = (0 != item.Index);
        m_mapBackwardArrow.SetColor(item.Index == 0 ? HUD.s_disabledColor : HUD.s_enabledColor);

        // With 4 levels, snapping to index 3 gives 3 < 3, which is false, so the forward arrow is
        // disabled and greyed. Index 0 disables the backward arrow in the same way.
        m_mapForwardArrow.controlIsEnabled = (item.Index < m_levels.Length - 1);
        m_mapForwardArrow.SetColor(item.Index >= m_levels.Length - 1 ? HUD.s_disabledColor : HUD.s_enabledColor);
    }

    public virtual void RunLevel()
    {
        // Only indices 0 and 1 reset the day index to 0 and the commander abilities to 1 and 2
        // before loading.
        if (m_thisList.SelectedItem.Index < 2)
        {
            PersistentData.GetInstance().SetDayIndex(0);
            PersistentData.GetInstance().SetCommanderAbilityOne(1);
            PersistentData.GetInstance().SetCommanderAbilityTwo(2);
        }

        if (!PersistentData.GetInstance().GetAdsRemoved())
            PersistentData.GetInstance().SetAddLoadingDelay(true);
        PersistentData.GetInstance().SetSceneIndexToLoad(m_levels[m_thisList.SelectedItem.Index].m_sceneIndex);
        PersistentData.GetInstance().ResetLastDayIndicesForLevelIds();
        // Opens the loading screen rather than the level. The loading screen then loads the scene
        // index stored just above.
        Application.LoadLevel(UIRouter.GetInstance().GetLoadingScreenIndex());
    }
}
