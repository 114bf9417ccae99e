/*
 * Moves the menu between its sections by switching their objects on and off and recording the
 * current section in m_activeSection. The level list and the store each hide the title first; the
 * store is then handed to the shop GUI's own DisplayTechShop rather than being shown here.
 */
using System;
using UnityEngine;

/// <summary>
/// Switches the main menu between its title, the level list and the tech store.
/// </summary>
[Serializable]
public class MainMenu : MonoBehaviour
{
    public MainMenuSection m_activeSection;
    public DifficultySelectOverlay m_difficultySelectOverlay;
    public GameObject m_titleMenu;
    public GameObject m_levelsMenu;
    public TechShopGUI m_techShopGUI;

    public virtual void DisplayMainMenu()
    {
        m_activeSection = MainMenuSection.Title;
        m_titleMenu.SetActiveRecursively(true);
    }

    public virtual void DisplayLevelsMenu()
    {
        m_activeSection = MainMenuSection.Levels;
        m_titleMenu.SetActiveRecursively(false);
        m_levelsMenu.SetActiveRecursively(true);
    }

    /// <summary>
    /// Only hides the list; the title is not shown again here.
    /// </summary>
    public virtual void HideLevelsMenu()
    {
        m_levelsMenu.SetActiveRecursively(false);
    }

    public virtual void DisplayStore()
    {
        m_titleMenu.SetActiveRecursively(false);
        m_techShopGUI.DisplayTechShop();
    }
}
