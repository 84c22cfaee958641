// The host's part: plays a build from its first scene, reading commands from a script or standard input.
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // With no arguments the burning build is played from standard input; a second argument
        // names a script file to read line by line instead.
        string build = args.Length > 0 ? args[0] : "burning";
        TextReader input = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
        Player.Output = Console.Out;
        if (build == "jam") JamScenes.Register();
        else if (build == "burning") BurningScenes.Register();
        else
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- [burning|jam] [SCRIPT]");
            return 2;
        }
        // Scene 0 is loaded and one frame is run before the first command is read.
        Application.LoadLevel(0);
        Player.Frame();
        string line;
        // Reading stops at end of input or as soon as a command makes the player quit, even if
        // lines remain.
        while (!Player.HasQuit && (line = input.ReadLine()) != null)
        {
            // A command with too few words raises IndexOutOfRangeException, a bad number
            // FormatException and an unknown key name ArgumentException; each is reported and the
            // loop goes on to the next line.
            try { Run(line.Trim()); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + e.Message);
            }
        }
        return 0;
    }

    // One command: wait N, press KEY, hold KEY N, click X Y, touch X Y N [TOX TOY], look, # comment.
    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Console.WriteLine("> " + line);
        switch (w[0])
        {
            case "wait": Player.Frames(int.Parse(w[1])); break;
            case "press": Player.Press(Key(w[1])); break;
            case "hold": Player.Hold(Key(w[1]), int.Parse(w[2])); break;
            case "click": Player.Click(Number(w[1]), Number(w[2])); break;
            case "touch":
                float x = Number(w[1]), y = Number(w[2]);
                // With six or more words the fifth and sixth give the end point; with five, the
                // fifth is ignored and the end point stays at (X, Y).
                Player.Touch(x, y, int.Parse(w[3]), w.Length > 5 ? Number(w[4]) : x, w.Length > 5 ? Number(w[5]) : y);
                break;
            case "look": Look(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    /// <summary>
    /// Case is ignored, so space and Space name the same key.
    /// </summary>
    private static KeyCode Key(string name) { return Enum.Parse<KeyCode>(name, true); }

    /// <summary>
    /// Invariant culture, so 1.5 parses the same under any locale.
    /// </summary>
    private static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    private static void Look()
    {
        foreach (SpriteRenderer sr in Object.FindObjectsOfType(typeof(SpriteRenderer)))
        {
            if (sr.enabled && sr.sprite != null)
            {
                Vector3 scale = sr.transform.lossyScale;
                // Scale and alpha are printed only when they differ from one and full opacity.
                Console.WriteLine("  " + sr.name + " at " + sr.transform.position + ": " + sr.sprite.name
                    + (scale == Vector3.one ? "" : " scaled " + scale) + (sr.color.a == 1f ? "" : " seen " + sr.color.a.ToString("0.00")));
            }
        }
    }
}
