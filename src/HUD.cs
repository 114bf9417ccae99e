using System;
using UnityEngine;

/// <summary>
/// The level's controls: shows the panel of the tower the player picked and carries out its upgrade
/// and sale.
/// </summary>
[Serializable]
public class HUD : MonoBehaviour
{
    [NonSerialized]
    public static Color s_disabledColor = Color.grey;
    [NonSerialized]
    public static Color s_enabledColor = Color.white;
    [NonSerialized]
    public static Color s_activatedColor = new Color(1f, 0.85f, 0.3f, 1f);

    public GameControl m_gameControlCom;
    public TowerSelectedDialog m_towerSelectedDialog;

    private Tower m_selectedTower = null;

    /// <summary>
    /// The range callbacks are handed over on every pick, since the dialog's Awake clears them.
    /// </summary>
    public virtual void SelectTower(Tower tower)
    {
        m_selectedTower = tower;
        m_towerSelectedDialog.m_rangeIndicatorHeldCallback = ShowRangeIndicator;
        m_towerSelectedDialog.m_rangeIndicatorClearedCallback = HideRangeIndicator;
        m_towerSelectedDialog.SelectTower(tower);
        m_towerSelectedDialog.m_backgroundButton.gameObject.SetActiveRecursively(true);
    }

    public virtual void ShowRangeIndicator()
    {
        m_selectedTower.m_rangeIndicator.SetActiveRecursively(true);
    }

    public virtual void HideRangeIndicator()
    {
        m_selectedTower.m_rangeIndicator.SetActiveRecursively(false);
    }

    public virtual void TowerUpgradeButton()
    {
        int cost = m_selectedTower.GetUpgradeCost();
        m_selectedTower.Upgrade();
        m_gameControlCom.AddResources(-cost);
        m_towerSelectedDialog.SelectTower(m_selectedTower);
    }

    public virtual void TowerSellButton()
    {
        m_gameControlCom.AddResources(m_selectedTower.GetSellCost());
        UnityEngine.Object.Destroy(m_selectedTower.gameObject);
        m_towerSelectedDialog.gameObject.SetActiveRecursively(false);
        m_towerSelectedDialog.m_backgroundButton.gameObject.SetActiveRecursively(false);
    }
}
