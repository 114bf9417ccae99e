using System;
using UnityEngine;

/// <summary>
/// Holds labels that item names and prices can be written into.
/// </summary>
[Serializable]
public class IAPButton : MonoBehaviour
{
    /// <summary>
    /// the name sprite text module if you want to hook up an item name
    /// </summary>
    public SpriteText m_nameLabel;
    /// <summary>
    /// the name sprite text module if you want to hook up the price
    /// </summary>
    public SpriteText m_costLabel;
}
