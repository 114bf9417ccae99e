using System;
using UnityEngine;

/// <summary>
/// The menu music, which plays on through the loading screen.
/// </summary>
[Serializable]
public class MainMenuBackgroundAudio : MonoBehaviour
{
    [NonSerialized]
    private static MainMenuBackgroundAudio s_instance = null;

    public virtual void Awake()
    {
        s_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Stops the running music, if any.
    /// </summary>
    public static void Destroy()
    {
        if (null != s_instance)
            UnityEngine.Object.Destroy(s_instance.gameObject);
        s_instance = null;
    }
}
