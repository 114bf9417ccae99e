using System;
using UnityEngine;

[Serializable]
public class LinkedLaserEffect : MonoBehaviour
{
    [HideInInspector]
    public Tower m_towerOne;
    [HideInInspector]
    public Tower m_towerTwo;

    public LinkedLaserEffect()
    {
    }

    public virtual void Initialize(Tower towerOne, Tower towerTwo)
    {
        m_towerOne = towerOne;
        m_towerTwo = towerTwo;
    }

	/// <summary>
	/// Order doesn't matter: (A, B) and (B, A) both match.
	/// </summary>
	public virtual bool LinksTowers(Tower towerOne, Tower towerTwo)
	{
		bool result = ( m_towerOne == towerOne );
		if (result)
			result = ( m_towerTwo == towerTwo );
		if (!result)
		{
			result = ( m_towerOne == towerTwo );
			if (result)
				result = ( m_towerTwo == towerOne );
		}
		return result;
    }
}
