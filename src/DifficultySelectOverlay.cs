using System;
using UnityEngine;

/// <summary>
/// Asks for the day to play on the later maps, then runs the level picked in the list.
/// </summary>
[Serializable]
public class DifficultySelectOverlay : MonoBehaviour
{
    public MainMenu m_mainMenu;
    public LevelList m_levelList;

    public virtual void DisplayDifficultySelect()
    {
        m_mainMenu.m_activeSection = MainMenuSection.DifficultySelect;
        gameObject.SetActiveRecursively(true);
    }

    public virtual void NormalButton()
    {
        RunLevelOnDay(0);
    }

    public virtual void HardButton()
    {
        RunLevelOnDay(1);
    }

    public virtual void ExtremeButton()
    {
        RunLevelOnDay(2);
    }

    private void RunLevelOnDay(int dayIndex)
    {
        PersistentData.GetInstance().SetDayIndex(dayIndex);
        gameObject.SetActiveRecursively(false);
        m_levelList.RunLevel();
    }
}
