using System;
using UnityEngine;

/// <summary>
/// Lets other scenes find the level's GameControl, through the tag "GameControlProxy".
/// </summary>
[Serializable]
public class GameControlProxy : MonoBehaviour
{
    public GameControl m_gameControl;
}
