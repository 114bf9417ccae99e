using System;
using UnityEngine;

/// <summary>
/// The icon and name of a store item that is not a tower.
/// </summary>
[Serializable]
public class OtherStoreItemPreview
{
    public GameObject m_icon;
    public string m_name;
    public OtherStoreItemId m_id;
}
