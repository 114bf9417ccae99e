using System;
using UnityEngine;

/// <summary>
/// Full-screen button behind the tower panel; a tap on it closes the panel.
/// </summary>
[Serializable]
public class BackgroundButton : MonoBehaviour
{
    public HUD m_hud;

    public virtual void ClearMenus()
    {
        m_hud.m_towerSelectedDialog.gameObject.SetActiveRecursively(false);
        gameObject.SetActiveRecursively(false);
    }
}
