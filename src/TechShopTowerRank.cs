using System;
using UnityEngine;

/// <summary>
/// One tier of a tower's research in the store: a bar for each level bought, the slots to pick the
/// tier and its label.
/// </summary>
[Serializable]
public class TechShopTowerRank : MonoBehaviour
{
    public GameObject[] m_bars;
    public GameObject m_slots;
    public GameObject m_label;
}
