/*
 * Picks one of five fixed loading tips at random, using a single Random that is created once and
 * shared by every call.
 */
using System;

/// <summary>
/// Tips shown while a level loads.
/// </summary>
public class GameTips
{
    [NonSerialized]
    private static string[] s_tips = new string[] {
        "Upgraded towers sell for half of everything spent on them.",
        "Spend tech points in the store to research new tower ranks.",
        "Commander abilities can turn a lost wave around; unlock more in the store.",
        "Comm Towers make the towers around them build and upgrade faster.",
        "Hold the range button to see how far a tower reaches.",
    };
    [NonSerialized]
    private static Random s_random = new Random();

    public static string GetRandomTip()
    {
        // Next(n) returns 0 to n - 1, so with five tips the index is always 0 to 4 and stays in
        // range.
        return s_tips[s_random.Next(s_tips.Length)];
    }
}
