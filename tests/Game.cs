/*
 * Drives tests through the static Player. Start resets Player and gives it a new StringWriter for
 * printed output. It then registers a game's scenes, loads one and plays two frames. The input
 * helpers queue keys or clicks and then advance frames. Printed, Scene, Fire and Charactor read
 * results back from that output and from live scene objects. Player and Output are shared statics,
 * so the assembly attribute turns off parallel test runs.
 */
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a build's scene as the example does, and plays it through Player as a player would.
public static class Game
{
    /// <summary>
    /// Replaced on each Start, so Printed only sees lines printed since the last Burning or Jam
    /// call.
    /// </summary>
    public static StringWriter Output;

    public static void Burning(string scene)
    {
        Start(() =>
        {
            // Zeroing both text counters and switching both audio flags on gives each Burning test
            // the same text and sound state, whatever an earlier test left behind.
            BurningScenes.Register();
            TextManager.CurrentDeathTimes = 0;
            TextManager.CurrentReturnTimes = 0;
            AudioManager.IsBGMEnabled = true;
            AudioManager.IsSFXEnabled = true;
            InputManager.TouchScheme = InputManager.TouchScreenScheme.BinaryPad;
        }, () => Application.LoadLevel(scene));
    }

    public static void Jam(int level) { Start(JamScenes.Register, () => Application.LoadLevel(level)); }

    private static void Start(Action register, Action load)
    {
        // Player is reset and handed the new writer before scenes register and load, so printing
        // during loading reaches this test's writer. The two frames let the loaded scene start
        // before the test acts.
        Player.Reset();
        Output = new StringWriter();
        Player.Output = Output;
        register();
        load();
        Player.Frames(2);
    }

    public static void Frames(int count) { Player.Frames(count); }

    // Down for a frame, then up for framesAfter frames.
    public static void Press(KeyCode key, int framesAfter = 1)
    {
        Player.Press(key);
        Player.Frames(1 + framesAfter);
    }

    public static void Hold(KeyCode key, int frames)
    {
        // Plays exactly as many frames as the key is held, so the next call starts where the hold
        // ends.
        Player.Hold(key, frames);
        Player.Frames(frames);
    }

    public static void Click(float x, float y, int framesAfter = 1)
    {
        Player.Click(x, y);
        Player.Frames(framesAfter);
    }

    public static bool Shows(string text) { return Player.Screen.Contains(text); }

    public static bool Printed(string line, int times = 1)
    {
        // Counts whole lines with trailing whitespace such as '\r' trimmed, and passes at times
        // matches or more; e.g. Printed("sound: X", 2) holds when three lines match.
        return Output.ToString().Split('\n').Count(l => l.TrimEnd() == line) >= times;
    }

    public static string Scene { get { return Application.loadedLevelName; } }

    /// <summary>
    /// Single throws unless exactly one object is on fire.
    /// </summary>
    public static FlammableObjectControl Fire { get { return FlammableManager.Instance.GetOnFireObjects().Single(); } }

    public static CharactorControl Charactor(string name)
    {
        // Single throws when no CharactorControl, or more than one, has this name.
        return Object.FindObjectsOfType(typeof(CharactorControl)).Cast<CharactorControl>().Single(c => c.name == name);
    }

    public static T Place<T>(GameObject prefab, float x, float y) where T : Component
    {
        GameObject go = Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity) as GameObject;
        return go.GetComponent<T>();
    }
}
