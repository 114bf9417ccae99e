using System;
using UnityEngine;

/// <summary>
/// A tower's model shown in the store, with the name it goes by.
/// </summary>
[Serializable]
public class TowerPreview
{
    public GameObject m_geometry;
    public string m_name;
}
