/*
 * Records the pair of towers that one linked laser effect joins.
 */
using System;
using UnityEngine;

[Serializable]
public class LinkedLaserEffect : MonoBehaviour
{
    [HideInInspector]
    public Tower m_towerOne;
    [HideInInspector]
    public Tower m_towerTwo;

    public virtual void Initialize(Tower towerOne, Tower towerTwo)
    {
        m_towerOne = towerOne;
        m_towerTwo = towerTwo;
    }

	/// <summary>
	/// The match ignores order, so (A, B) and (B, A) both return true.
	/// </summary>
	public virtual bool LinksTowers(Tower towerOne, Tower towerTwo)
	{
		return (m_towerOne == towerOne && m_towerTwo == towerTwo) ||
		       (m_towerOne == towerTwo && m_towerTwo == towerOne);
    }
}
