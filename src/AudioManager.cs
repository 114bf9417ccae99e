using System;
using UnityEngine;

/// <summary>
/// The game's sound, kept across level loads until it is destroyed.
/// </summary>
[Serializable]
public class AudioManager : MonoBehaviour
{
    public virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public virtual void DestroyPersistentAudio()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
