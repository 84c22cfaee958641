/*
 * Covers the title, pause and end menus' remaining choices, then checks each touch scheme by
 * counting the movement signals it raises. The Moves helper starts the main scene, sets
 * InputManager.TouchScheme and hooks counters to SignalManager's events, so each scheme test only
 * touches or tilts for a number of frames and compares the counts with what that many frames
 * should give.
 */
using UnityEngine;

// The menus' other branches, and the touch schemes sending the moves the keys send.
public class ControlRuleTests
{
    [Fact]
    public void TitleMenu_CreditsResetAndQuit()
    {
        Game.Burning(SceneManager.OPEN_SCENE);
        // Highest is set to 40 so the reset shows: it must still be 40 after the first Return on
        // the reset screen and 0 only after the later Right arrow and Return.
        PlayerPrefs.SetInt("Highest", 40);
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Return);
        Game.Press(KeyCode.Return);
        for (int i = 0; i < 2; i++) Game.Press(KeyCode.S);
        Game.Press(KeyCode.Return);
        Assert.True(Game.Shows("[Credits]"));
        Game.Press(KeyCode.A);
        Assert.True(Game.Shows("music: off"));
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Return);
        Assert.True(Game.Shows("[ResetBG]"));
        Game.Press(KeyCode.Return);
        Assert.Equal(40, PlayerPrefs.GetInt("Highest"));
        Game.Press(KeyCode.Return);
        Game.Press(KeyCode.RightArrow);
        Game.Press(KeyCode.Return);
        Assert.True(Game.Shows("music: on"));
        Assert.Equal(0, PlayerPrefs.GetInt("Highest"));
        Assert.Equal(1, PlayerPrefs.GetInt("BGMEnabled"));
        Game.Press(KeyCode.Escape);
        // From the title, Escape, Up and Return must quit.
        Game.Press(KeyCode.UpArrow);
        Game.Press(KeyCode.Return);
        Assert.True(Player.HasQuit);
    }

    [Fact]
    public void TitleMenu_PlaysStraightIntoTheMainSceneOnceLoaded()
    {
        // Once the loading scene has run for 10 frames, Space on the title goes straight to the
        // main scene instead of to loading.
        Game.Burning(SceneManager.LOAD_SCENE);
        Game.Frames(10);
        Application.LoadLevel(SceneManager.OPEN_SCENE);
        Game.Frames(2);
        Game.Press(KeyCode.Space, 60);
        Assert.Equal(SceneManager.MAIN_SCENE, Game.Scene);
    }

    [Fact]
    public void PauseMenu_ClicksResumeAndGoBackToTheMenu()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        // The click at (1070, 60) pauses and (500, 290) resumes; after Escape, the click at (500,
        // 450) must return to the title with time running again.
        Game.Click(1070f, 60f);
        Assert.True(PauseMenuManager.Instance.IsGamePaused);
        Game.Click(500f, 290f);
        Assert.False(PauseMenuManager.Instance.IsGamePaused);
        Game.Press(KeyCode.Escape);
        Game.Click(500f, 450f, 60);
        Assert.Equal(SceneManager.OPEN_SCENE, Game.Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EndScene_EscapeGoesBackToTheTitle()
    {
        Game.Burning(SceneManager.END_SCENE);
        Game.Press(KeyCode.Escape, 60);
        Assert.Equal(SceneManager.OPEN_SCENE, Game.Scene);
    }

    // The moves a touch scheme sends, as the burning object hears them.
    private sealed class Moves
    {
        public List<int> Rolls = new List<int>();
        public int Jumps, Holds, FullJumps;
        public List<Vector2> Charges = new List<Vector2>();

        public Moves(InputManager.TouchScreenScheme scheme)
        {
            // Each Moves starts a fresh main scene, so counts begin at zero.
            Game.Burning(SceneManager.MAIN_SCENE);
            InputManager.TouchScheme = scheme;
            // Only rolls with positive speed are recorded, each as its direction, -1 or 1.
            SignalManager.HorizontalMovement += (direc, speed) => { if (speed > 0f) Rolls.Add(direc); };
            SignalManager.JumpStarted += () => Jumps++;
            SignalManager.VerticalMovement += () => Holds++;
            SignalManager.OneFullJump += () => FullJumps++;
            SignalManager.Charge += direc => Charges.Add(direc);
        }
    }

    [Fact]
    public void Placeholder_LowCornersRollAndTheMiddleJumps()
    {
        Moves moves = new Moves(InputManager.TouchScreenScheme.Placeholder);
        // Three 5-frame touches: the low left and low right corners give five rolls each, and the
        // middle gives one jump start and four holds.
        Player.Touch(100f, 600f, 5);
        Player.Touch(1100f, 600f, 5);
        Player.Touch(568f, 300f, 5);
        Game.Frames(5);
        Assert.Equal(5, moves.Rolls.Count(d => d == -1));
        Assert.Equal(5, moves.Rolls.Count(d => d == 1));
        Assert.Equal(1, moves.Jumps);
        Assert.Equal(4, moves.Holds);
    }

    [Fact]
    public void SwipeDrag_DragsRollTapsJumpAndSwipesCharge()
    {
        Moves moves = new Moves(InputManager.TouchScreenScheme.SwipeDrag);
        // Dragging from x 600 to 700 over 20 frames must send more than 10 rolls, all to the
        // right; a 3-frame tap then makes one full jump.
        Player.Touch(600f, 300f, 20, 700f, 300f);
        Game.Frames(20);
        Assert.True(moves.Rolls.Count > 10 && moves.Rolls.All(d => d == 1));
        Player.Touch(600f, 300f, 3);
        Game.Frames(4);
        Assert.Equal(1, moves.FullJumps);
        // A 6-frame drag lowering the second coordinate from 300 to 100 charges upward,
        // Vector2.up, and only once.
        Player.Touch(600f, 300f, 6, 600f, 100f);
        Game.Frames(7);
        Assert.Equal(Vector2.up, moves.Charges.Single());
        // A new Moves restarts the scene; the opposite drag charges -Vector2.up, and the tap after
        // it must send the match upward.
        moves = new Moves(InputManager.TouchScreenScheme.SwipeDrag);
        FlammableObjectControl match = Game.Fire;
        Player.Touch(600f, 100f, 6, 600f, 300f);
        Game.Frames(30);
        Player.Touch(600f, 300f, 3);
        Game.Frames(4);
        Assert.Equal(-Vector2.up, moves.Charges.Single());
        Assert.True(match.rigidbody2D.velocity.y > 0f);
    }

    [Fact]
    public void DPad_TheLeftHalfRollsAndTheRightHalfJumps()
    {
        Moves moves = new Moves(InputManager.TouchScreenScheme.DPad);
        // A left-half drag from 300 to 200 rolls only left, while the right-half 5-frame touch
        // gives one jump and at least three holds.
        Player.Touch(300f, 300f, 20, 200f, 300f);
        Player.Touch(900f, 300f, 5);
        Game.Frames(20);
        Assert.True(moves.Rolls.Count > 10 && moves.Rolls.All(d => d == -1));
        Assert.Equal(1, moves.Jumps);
        Assert.True(moves.Holds >= 3);
    }

    [Fact]
    public void Tilt_LeaningRollsAndATapJumps()
    {
        Moves moves = new Moves(InputManager.TouchScreenScheme.Tilt);
        // Five frames each at 120 degrees, 60 and 90 must give exactly five left rolls, five right
        // rolls and none, in that order.
        Player.Gyro(Quaternion.Euler(0f, 0f, 120f));
        Game.Frames(5);
        Player.Gyro(Quaternion.Euler(0f, 0f, 60f));
        Game.Frames(5);
        Player.Gyro(Quaternion.Euler(0f, 0f, 90f));
        Game.Frames(5);
        Assert.Equal(new[] { -1, -1, -1, -1, -1, 1, 1, 1, 1, 1 }, moves.Rolls);
        // A 3-frame tap must make one full jump.
        Player.Touch(600f, 300f, 3);
        Game.Frames(3);
        Assert.Equal(1, moves.FullJumps);
    }
}
