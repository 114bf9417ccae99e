/*
 * Base for the player-style tests: its constructor resets saved data, makes the store refuse
 * payment, captures console output in m_log and starts the program. Its helpers turn object names
 * into taps and lookups.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example afresh, as a new install, and plays it by taps as a player would.
/// </summary>
public abstract class PlayerTest
{
    protected StringWriter m_log = new StringWriter();

    protected PlayerTest()
    {
        NewInstall();
        AppStore.SetAnswersPaid(false);
        // Output is redirected before Program.Start so startup messages land in this test's log.
        Console.SetOut(m_log);
        Program.Start();
    }

    protected static void NewInstall()
    {
        // Clears the private static singleton field by reflection, so Data stops returning the
        // previous test's instance.
        typeof(PersistentData).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static PersistentData Data => PersistentData.GetInstance();

    protected static void Tap(params string[] names)
    {
        foreach (string name in names)
            Program.Command("tap " + name);
    }

    protected static bool Shown(string name) => null != GameObject.Find(name);
    protected static T Script<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    protected static string Text(string name) => Script<SpriteText>(name).Text;
    protected static bool Greyed(string name) => Script<SpriteText>(name).color.Equals(HUD.s_disabledColor);
    protected static bool Enabled(string name) => Script<UIButton>(name).controlIsEnabled;
}
