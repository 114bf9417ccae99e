using System;
using UnityEngine;

/// <summary>
/// Where the scenes are: the main menu is scene 0, the loading screen scene 1 and the levels 2 and up.
/// </summary>
[Serializable]
public class UIRouter
{
    [NonSerialized]
    private static UIRouter s_instance = null;

    public static UIRouter GetInstance()
    {
        if (null == s_instance)
            s_instance = new UIRouter();
        return s_instance;
    }

    public virtual int GetMainMenuIndex()
    {
        return 0;
    }

    public virtual int GetLoadingScreenIndex()
    {
        return 1;
    }

    /// <summary>
    /// The largest layout height not above the screen's, e.g. 640 for 960 x 720; 320 below them all.
    /// </summary>
    public virtual ResolutionState GetResolutionState()
    {
        if (Screen.height >= 1280)
            return ResolutionState.Height1280;
        if (Screen.height >= 640)
            return ResolutionState.Height640;
        if (Screen.height >= 480)
            return ResolutionState.Height480;
        return ResolutionState.Height320;
    }
}
