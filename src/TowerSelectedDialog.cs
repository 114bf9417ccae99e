/*
 * Fills the panel for a selected tower with its name, level, sell value and upgrade details, then
 * shows the panel. Selling takes two taps: the first relabels to a confirmation, and the second
 * calls the HUD. While the panel is enabled, a resource callback re-runs UpdateAvailability.
 * Holding the range-indicator button hides the dialog and points the background button at a
 * handler that brings the dialog back.
 */
using System;
using UnityEngine;

[Serializable]
public class TowerSelectedDialog : MonoBehaviour
{
    public SpriteText m_name;
    public SpriteText m_level;

    public HUD m_hud;
    public UIButton m_upgradeButton;
    public SpriteText m_upgradeCost;
    public SpriteText m_sellValue;
    public SpriteText m_sellLabel;
    public UIButton m_sellButton;
    public UIButton m_sellLabelHolder;
    public SpriteText m_upgradeLabel;
    public UIButton m_upgradeLabelHolder;
    public UIButton m_rangeIndicatorButton;
    public BackgroundButton m_backgroundButton;
    public UIButton m_backgroundUIButton;

    /// <summary>
    /// Optional hooks that may stay null. They are invoked when the range indicator is held and
    /// when it is cleared.
    /// </summary>
    [HideInInspector]
    public Action m_rangeIndicatorHeldCallback;
    [HideInInspector]
    public Action m_rangeIndicatorClearedCallback;

    /// <summary>
    /// Reset by every SelectTower call, so a new selection needs two taps again to sell.
    /// </summary>
    private bool m_tappedOnce = false;
    public bool m_disableSale = false;
    public bool m_disableUpgrade = false;

    /// <summary>
    /// Null until the first SelectTower call. SetUpgradeCost and UpdateAvailability do nothing
    /// while it is null.
    /// </summary>
    private Tower m_tower = null;

    public virtual void SelectTower(Tower tower)
    {
        m_tower = tower;
        m_tappedOnce = false;
        m_name.Text = tower.m_towerName.ToUpper();
        m_level.Text = "LEVEL " + tower.GetLevel();
        m_sellValue.Text = "$" + tower.GetSellCost();
        m_sellLabel.Text = "SELL FOR";
        SetUpgradeCost();
        m_sellValue.SetColor(m_disableSale ? HUD.s_disabledColor : HUD.s_activatedColor);
        m_sellLabel.SetColor(m_disableSale ? HUD.s_disabledColor : HUD.s_activatedColor);
        m_sellButton.SetColor(m_disableSale ? HUD.s_disabledColor : HUD.s_activatedColor);
        m_sellButton.controlIsEnabled= !m_disableSale;
        m_sellLabelHolder.controlIsEnabled = !m_disableSale;
        UpdateAvailability();
        // The panel is activated first, and only then is each label placed on screen with its new
        // text.
        gameObject.SetActiveRecursively(true);
        ((EZScreenPlacement)m_name.GetComponent(typeof(EZScreenPlacement))).PositionOnScreen();
        ((EZScreenPlacement)m_level.GetComponent(typeof(EZScreenPlacement))).PositionOnScreen();
        ((EZScreenPlacement)m_sellValue.GetComponent(typeof(EZScreenPlacement))).PositionOnScreen();
        ((EZScreenPlacement)m_sellLabel.GetComponent(typeof(EZScreenPlacement))).PositionOnScreen();
        ((EZScreenPlacement)m_upgradeCost.GetComponent(typeof(EZScreenPlacement))).PositionOnScreen();
        ((EZScreenPlacement)m_upgradeLabel.GetComponent(typeof(EZScreenPlacement))).PositionOnScreen();
    }

    /// <summary>
    /// Returns a screen position chosen by resolution state and enabled flag. Each Height640 value
    /// is half the Height1280 value, for example (202,0,1) against (101,0,1), and any other state
    /// returns the zero vector.
    /// </summary>
    public virtual Vector3 GetUpgradeButtonScreenPos(bool enabled)
    {
        switch (UIRouter.GetInstance().GetResolutionState())
        {
            case ResolutionState.Height1280:
                return !enabled ? new Vector3(240, 0, 1) : new Vector3(202, 0, 1);
            case ResolutionState.Height640:
                return !enabled ? new Vector3(120, 0, 1) : new Vector3(101, 0, 1);
            case ResolutionState.Height480:
                return !enabled ? new Vector3(100, 0, 1) : new Vector3(84, 0, 1);
            case ResolutionState.Height320:
                return !enabled ? new Vector3(60, 0, 1) : new Vector3(50, 0, 1);
            default:
                return new Vector3();
        }
    }

    /// <summary>
    /// Uses the same per-resolution scheme as GetUpgradeButtonScreenPos, but for the upgrade label
    /// holder.
    /// </summary>
    public virtual Vector3 GetUpgradeLabelScreenPos(bool enabled)
    {
        switch (UIRouter.GetInstance().GetResolutionState())
        {
            case ResolutionState.Height1280:
                return !enabled ? new Vector3(4, -168, 1) : new Vector3(44, -168, 1);
            case ResolutionState.Height640:
                return !enabled ? new Vector3(2, -84, 1) : new Vector3(22, -84, 1);
            case ResolutionState.Height480:
                return !enabled ? new Vector3(2, -70, 1) : new Vector3(18, -70, 1);
            case ResolutionState.Height320:
                return !enabled ? new Vector3(1, -42, 1) : new Vector3(11, -42, 1);
            default:
                return new Vector3();
        }
    }

    public virtual void SetUpgradeCost()
    {
        if (null == m_tower) return;

        int level = m_tower.GetLevel();
        // Level 3 is treated as the maximum. The button text is blanked, and the button and label
        // are moved to their disabled positions.
        if (3 == level)
        {
            m_upgradeButton.spriteText.Text = string.Empty;
            ((EZScreenPlacement)m_upgradeButton.GetComponent(typeof(EZScreenPlacement))).screenPos = GetUpgradeButtonScreenPos(false);
            ((EZScreenPlacement)m_upgradeLabelHolder.GetComponent(typeof(EZScreenPlacement))).screenPos = GetUpgradeLabelScreenPos(false);
            m_upgradeCost.Text = "MAX";
            m_upgradeLabel.Text = "LEVEL AT";
        }
        else
        {
            // The button shows the next level, so level 1 shows "2".
            m_upgradeButton.spriteText.Text = (level + 1).ToString();
            m_upgradeCost.Text = "$" + m_tower.GetUpgradeCost();
            m_upgradeLabel.Text = "UPGRADE";
            ((EZScreenPlacement)m_upgradeButton.GetComponent(typeof(EZScreenPlacement))).screenPos = GetUpgradeButtonScreenPos(true);
            ((EZScreenPlacement)m_upgradeLabelHolder.GetComponent(typeof(EZScreenPlacement))).screenPos = GetUpgradeLabelScreenPos(true);
        }
    }

    public virtual void SellButton()
    {
        // The confirmation state persists until the next SelectTower call, so a second tap at any
        // later time sells the tower.
        if (!m_tappedOnce)
        {
            m_sellLabel.Text = "CONFIRM";
            m_sellValue.Text = "SALE";
            m_tappedOnce = true;
        }
        else
            m_hud.TowerSellButton();
    }

    public virtual void OnEnable()
    {
        // Registering here and removing in OnDisable means resource changes update the panel only
        // while it is active.
        m_hud.m_gameControlCom.AddResourceCallback(UpdateAvailability);
    }

    public virtual void OnDisable()
    {
        m_hud.m_gameControlCom.RemoveResourceCallback(UpdateAvailability);
    }

    public virtual void Awake()
    {
        m_backgroundUIButton = (UIButton)m_backgroundButton.GetComponent(typeof(UIButton));
        m_rangeIndicatorHeldCallback = null;
        m_rangeIndicatorClearedCallback = null;
    }
        
	public virtual void UpdateAvailability()
    {
        if (null == m_tower) return;

        // For example, a level 2 tower costing 150 to upgrade, with 120 available, is disabled. It
        // is also disabled when m_disableUpgrade is set or the tower is at level 3.
        bool upgradeEnabled = !m_disableUpgrade && 
                                (m_tower.GetLevel() < 3) && 
                                (m_hud.m_gameControlCom.m_availableResources >= m_tower.GetUpgradeCost());

        m_upgradeButton.spriteText.SetColor(!upgradeEnabled ? HUD.s_disabledColor : HUD.s_activatedColor);
        m_upgradeCost.SetColor(!upgradeEnabled ? HUD.s_disabledColor : HUD.s_activatedColor);
        m_upgradeLabel.SetColor(!upgradeEnabled ? HUD.s_disabledColor : HUD.s_activatedColor);
        m_upgradeButton.controlIsEnabled = upgradeEnabled;
        m_upgradeLabelHolder.controlIsEnabled = upgradeEnabled;
    }

    public virtual void RangeIndicatorButtonHeld()
    {
        if (null != m_rangeIndicatorHeldCallback)
            m_rangeIndicatorHeldCallback();
        // Deactivating this object fires OnDisable, which removes the resource callback while the
        // dialog is hidden.
        gameObject.SetActiveRecursively(false);
        m_backgroundButton.gameObject.SetActiveRecursively(true);
        m_backgroundUIButton.scriptWithMethodToInvoke = this;
        // Routes the background button by method name, so renaming RangeIndicatorBackgroundButton
        // breaks this link.
        m_backgroundUIButton.methodToInvoke = "RangeIndicatorBackgroundButton";
    }
    
	public virtual void RangeIndicatorBackgroundButton()
    {
        if (null != m_rangeIndicatorClearedCallback)
            m_rangeIndicatorClearedCallback();
        gameObject.SetActiveRecursively(true);
        m_backgroundUIButton.scriptWithMethodToInvoke = m_backgroundButton;
        // Hands the background button back to ClearMenus on BackgroundButton. UpdateAvailability
        // runs because resources were not tracked while the dialog was hidden.
        m_backgroundUIButton.methodToInvoke = "ClearMenus";
        UpdateAvailability();
    }
}
