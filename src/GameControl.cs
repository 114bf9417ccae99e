using System;
using UnityEngine;

/// <summary>
/// Runs a level: holds its resources and tells whoever listens when they change.
/// </summary>
[Serializable]
public class GameControl : MonoBehaviour
{
    public int m_availableResources;
    public HUD m_hud;
    [HideInInspector]
    public GameState m_gameState;

    private Action m_resourceCallbacks = null;

    public virtual void AddResourceCallback(Action callback)
    {
        m_resourceCallbacks += callback;
    }

    public virtual void RemoveResourceCallback(Action callback)
    {
        m_resourceCallbacks -= callback;
    }

    /// <summary>
    /// A negative amount spends; every callback runs after the change.
    /// </summary>
    public virtual void AddResources(int amount)
    {
        m_availableResources += amount;
        if (null != m_resourceCallbacks)
            m_resourceCallbacks();
    }

    public static bool FloatsEqual(float a, float b)
    {
        return Mathf.Abs(a - b) < 0.0001f;
    }

    /// <summary>
    /// Starts the level once the loading screen is gone: the building phase, with the HUD shown.
    /// </summary>
    public virtual void Init()
    {
        m_gameState = GameState.InitialBuilding;
        m_hud.gameObject.active = true;
    }
}
