using System;
using UnityEngine;

[Serializable]
public class Tower : MonoBehaviour
{
    public string m_towerName;
    /// <summary>
    /// The build cost, then the costs of the upgrades to levels 2 and 3.
    /// </summary>
    public int[] m_levelCosts;
    public GameObject m_rangeIndicator;
    public HUD m_hud;

    private int m_level = 1;

    public virtual int GetLevel()
    {
        return m_level;
    }

    /// <summary>
    /// The cost of the next level; callers ask only below level 3.
    /// </summary>
    public virtual int GetUpgradeCost()
    {
        return m_levelCosts[m_level];
    }

    /// <summary>
    /// Half of all spent on the tower, e.g. 150 for a level 2 tower built for 100 and raised for 200.
    /// </summary>
    public virtual int GetSellCost()
    {
        int spent = 0;
        for (int index = 0; index < m_level; index++)
            spent += m_levelCosts[index];
        return spent / 2;
    }

    public virtual void Upgrade()
    {
        m_level++;
    }

    /// <summary>
    /// A tap on the tower picks it.
    /// </summary>
    public virtual void OnMouseDown()
    {
        m_hud.SelectTower(this);
    }
}
