/*
 * Plays the Burning World build the way a player would, one test per feature: each test starts the
 * game at a scene with Game.Burning, then drives it with key presses, clicks, touches and frame
 * steps. Checks read the text Game.Shows finds on screen, the lines Game.Printed finds in the
 * output, where sounds appear as "sound: NAME", the saved PlayerPrefs and the managers' singleton
 * state. Objects built by BurningScenes are put into the running scene at a chosen spot with
 * Game.Place. Many steps wait a fixed number of frames so an effect has time to appear before it
 * is checked.
 */
using UnityEngine;

// One test for each job of the Burning World game, played from its scene as the player would.
public class BurningJobTests
{
    [Fact]
    public void TitleMenu_SwitchesOptionsKeepsThemAndPlays()
    {
        // After Down and Return the options show music on; the next Return and the click at (450,
        // 320) must leave both music and sound off, and the preferences must be saved as 0, not
        // only shown.
        Game.Burning(SceneManager.OPEN_SCENE);
        Assert.True(Game.Shows("play"));
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Return);
        Assert.True(Game.Shows("music: on"));
        Game.Press(KeyCode.Return);
        Game.Click(450f, 320f, 2);
        Assert.True(Game.Shows("music: off") && Game.Shows("sound: off"));
        Assert.Equal(0, PlayerPrefs.GetInt("BGMEnabled"));
        Assert.Equal(0, PlayerPrefs.GetInt("SFXEnabled"));
        // Escape leaves the options; the click at (550, 435) must lead to the loading scene, not
        // straight to the main one.
        Game.Press(KeyCode.Escape);
        Game.Click(550f, 435f, 60);
        Assert.Equal(SceneManager.LOAD_SCENE, Game.Scene);
    }

    [Fact]
    public void Loading_WaitsForTheAssetsThenOpensTheMainScene()
    {
        // The loading text is expected at once and the prompt after 10 frames; Space must then
        // open the main scene with assets loaded, at least one block built and no errors logged.
        Game.Burning(SceneManager.LOAD_SCENE);
        Assert.True(Game.Shows("lighting the fire..."));
        Game.Frames(10);
        Assert.True(Game.Shows("press any key to continue"));
        Game.Press(KeyCode.Space, 2);
        Assert.Equal(SceneManager.MAIN_SCENE, Game.Scene);
        Assert.True(AssetsLoader.Instance.DoneLoading);
        Assert.NotEmpty(FlammableManager.Instance.BlockHolder.GetComponentsInChildren<BlockControl>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void Play_RollsJumpsBurnsFuelAndTheCameraFollows()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(5);
        FlammableObjectControl match = Game.Fire;
        Vector3 start = match.transform.position;
        // Holding W for 12 frames must lift the match more than 0.2 units and use more fuel than
        // ten jumps cost, MAX_FUEL - 10 * JumpFuelCost.
        Game.Hold(KeyCode.W, 12);
        Game.Frames(6);
        Assert.True(match.transform.position.y > start.y + 0.2f);
        Assert.True(FlammableManager.Instance.CurrentFuel < FlammableManager.MAX_FUEL - 10 * match.JumpFuelCost);
        // 60 idle frames let the jump settle before rolling with D.
        Game.Frames(60);
        Game.Hold(KeyCode.D, 20);
        Assert.True(Game.Fire.transform.position.x > start.x + 0.2f);
        float cameraX = Camera.main.transform.position.x;
        // A 300-frame roll must pull the camera more than one unit right and earn a score above 5,
        // shown after a dollar sign.
        Game.Hold(KeyCode.D, 300);
        Assert.True(Camera.main.transform.position.x > cameraX + 1f);
        Assert.True(Game.Shows("$ " + UIManager.Instance.DisplayScore) && UIManager.Instance.DisplayScore > 5);
    }

    [Fact]
    public void BurningSpreads_ToWhatTheFireTouches()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(2);
        FlammableObjectControl match = Game.Fire;
        FlammableObjectControl chair = Game.Place<FlammableObjectControl>(
            BurningScenes.Flammable("Chair", WorldScales.SCALE1, 0.3f, 0.6f, 40, 10f, RarityNames.Common), 1.05f, 0.3f);
        // A is held one frame at a time, stopping as soon as the chair is on fire or after 60
        // frames.
        for (int i = 0; i < 60 && chair.CurrentState != FlammableStates.ONFIRE; i++) Game.Hold(KeyCode.A, 1);
        // Catching passes the fire on: the match burns out, the manager's fuel becomes the
        // chair's, which must be within 1000 of MAX_FUEL, the temperature reads 1, Engulf S1 plays
        // and the saved score is exactly 45.
        Assert.Equal(FlammableStates.ONFIRE, chair.CurrentState);
        Assert.Equal(FlammableStates.BURNOUT, match.CurrentState);
        Assert.True(chair.CurrentFuel > FlammableManager.MAX_FUEL - 1000);
        Assert.Equal(chair.CurrentFuel, FlammableManager.Instance.CurrentFuel);
        Assert.Equal(1, TemperatureManager.Instance.CurrentTemp);
        Assert.True(Game.Printed("sound: Engulf S1"));
        ScoreManager.Instance.SaveScore();
        Assert.Equal(45, PlayerPrefs.GetInt(ScoreManager.CURRENT_SCORE));
    }

    [Fact]
    public void TemperatureTiers_TurnObjectsFlammableAndBack()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        FlammableObjectControl treasure = Game.Place<FlammableObjectControl>(BurningScenes.Tiered("Vase", WorldScales.SCALE1), -3f, 0.4f);
        // The vase and the shelf come from the same tiered template, but the shelf's state is set
        // to NOTFLAMMABLE_FIX before it is placed.
        GameObject shelf = BurningScenes.Tiered("Shelf", WorldScales.SCALE1);
        shelf.GetComponent<FlammableObjectControl>().CurrentState = FlammableStates.NOTFLAMMABLE_FIX;
        FlammableObjectControl fixedShelf = Game.Place<FlammableObjectControl>(shelf, -6f, 0.4f);
        Game.Frames(2);
        Assert.Equal(FlammableStates.NOTFLAMMABLE, treasure.CurrentState);
        // Raising the temperature to 6 must make the vase flammable and show the first bulb;
        // dropping to 4 must undo both, while the fixed shelf ignores both changes and keeps its
        // rotation locked.
        TemperatureManager.Instance.SetTemp(6);
        Game.Frames(60);
        Assert.Equal(FlammableStates.FLAMMABLE, treasure.CurrentState);
        Assert.True(Game.Shows("[TempBulb1]"));
        TemperatureManager.Instance.SetTemp(4);
        Game.Frames(60);
        Assert.Equal(FlammableStates.NOTFLAMMABLE, treasure.CurrentState);
        Assert.True(Game.Shows("[TempBulb0]"));
        Assert.Equal(FlammableStates.NOTFLAMMABLE_FIX, fixedShelf.CurrentState);
        Assert.True(fixedShelf.rigidbody2D.fixedAngle);
    }

    [Fact]
    public void LevelGeneration_FillsBlocksAheadAndRemovesThoseBehind()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(2);
        BlockControl first = FlammableManager.Instance.BlockHolder.GetComponentsInChildren<BlockControl>()[0];
        // The first block must hold flammable objects; moving the fire to x = 40 and waiting 300
        // frames must destroy it and build blocks past x = 45.
        Assert.NotEmpty(first.GetComponentsInChildren<FlammableObjectControl>());
        Transform hills = Object.FindObjectOfType<ParallaxBackgroundControl>().transform;
        Game.Fire.transform.position = new Vector3(40f, 1f, 0f);
        Game.Frames(300);
        // Compared with == rather than Assert.Null, so a destroyed component counts as null, as
        // Unity's object equality treats it.
        Assert.True(first == null);
        BlockControl[] blocks = FlammableManager.Instance.BlockHolder.GetComponentsInChildren<BlockControl>();
        Assert.True(blocks.Last().transform.position.x > 45f);
        Assert.True(hills.childCount > 0);
        // A second loader is given 20 frames, then every block prefab list is replaced with one 7
        // x 1 Bare prefab, so reloading the main scene can only build blocks whose names end with
        // [Bare].
        AssetsLoader loader = new GameObject("Assets Loader").AddComponent<AssetsLoader>();
        Game.Frames(20);
        foreach (List<GameObject> list in loader.GetBlockPrefabs().Values) { list.Clear(); list.Add(BurningScenes.SpritePrefab("Bare", 7f, 1f)); }
        Application.LoadLevel(SceneManager.MAIN_SCENE);
        Game.Frames(2);
        Assert.Contains(FlammableManager.Instance.BlockHolder.Cast<Transform>(), t => t.name.EndsWith("[Bare]"));
        // No assertion follows; the call with a position of 1000 need only return without
        // throwing.
        FlammableManager.Instance.DestroyOldLevels(1000f);
    }

    [Fact]
    public void ScaleUp_AtTheTopTemperatureTheTriggerObjectGrowsTheWorld()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(3);
        // The heart at (4, 0.75) must stay not flammable until the temperature is set to MaxTemp;
        // then D is held one frame at a time, for at most 600 frames, until the heart burns.
        FlammableObjectControl heart = Game.Place<FlammableObjectControl>(BurningScenes.Trigger("Heart", WorldScales.SCALE1), 4f, 0.75f);
        Game.Frames(2);
        Assert.Equal(FlammableStates.NOTFLAMMABLE, heart.CurrentState);
        TemperatureManager.Instance.SetTemp(TemperatureManager.Instance.MaxTemp);
        for (int i = 0; i < 600 && heart.CurrentState != FlammableStates.ONFIRE; i++) Game.Hold(KeyCode.D, 1);
        // Burning it must grow the world to SCALE2, reset the temperature to 0 and play Explosion
        // S2; 120 frames later the camera must be wider than size 6, the music one of two tracks,
        // the fore wall gone and only background 1 of backgrounds 1 and 2 shown.
        Assert.Equal(WorldScales.SCALE2, ScaleManager.Instance.CurrentScale);
        Assert.Equal(0, TemperatureManager.Instance.CurrentTemp);
        Assert.True(Game.Printed("sound: Explosion S2"));
        Game.Frames(120);
        Assert.True(Camera.main.orthographicSize > 6f);
        Assert.Contains(AudioManager.Instance.MusicSource.clip.name, new[] { "Streets", "Town" });
        Assert.Null(Object.FindObjectOfType<ForeWallControl>());
        Assert.True(CameraManager.Instance.Backgrounds[1].BackgroundSprite.gameObject.activeSelf);
        Assert.False(CameraManager.Instance.Backgrounds[2].BackgroundSprite.gameObject.activeSelf);
    }

    [Fact]
    public void GameOver_SavesTheScoreAndShowsItThenPlaysAgain()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        TextManager.CurrentDeathTimes = 3;
        Game.Frames(2);
        // A fuel change one past MAX_FUEL must end the game at once with nothing left on fire; 120
        // frames later the end scene must show 5 as both this run's damage and the best.
        Game.Fire.ChangeFuel(FlammableManager.MAX_FUEL + 1);
        Assert.True(FlammableManager.Instance.IsGameOver);
        Assert.Empty(FlammableManager.Instance.GetOnFireObjects());
        Game.Frames(120);
        Assert.Equal(SceneManager.END_SCENE, Game.Scene);
        Assert.True(Game.Shows("total damage: $ 5") && Game.Shows("all time best: $ 5"));
        // Holding Space plays again from the main scene, where after 70 frames the message is
        // expected, with the death count set to 3 at the start.
        Game.Press(KeyCode.Space, 60);
        Assert.Equal(SceneManager.MAIN_SCENE, Game.Scene);
        Game.Frames(70);
        Assert.True(Game.Shows("That's right. Burn everything."));
    }

    [Fact]
    public void Messages_AtTheStartAndWhenPassingASpecialObject()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(70);
        // The opening hint is expected after 70 frames; 720 more frames without input must not
        // bring the jump warning.
        Assert.True(Game.Shows("Left & right to roll."));
        Game.Frames(720);
        Assert.False(Game.Shows("Jumping too quickly burns you out, so jump carefully!"));
        // A puddle whose last argument is 0, placed at the fire's x, must within 2 frames show at
        // least one of the DeathByWater texts.
        Game.Place<TextControl>(BurningScenes.Water(NegativeObjectControl.Type.NegativeArea, "Puddle", 1.4f, 0.2f, 0), Game.Fire.transform.position.x, 0.1f);
        Game.Frames(2);
        Assert.Contains(TextManager.GetTextIds(new TextModel(TextType.SpecialObject, (int)SpecialObjectTextType.DeathByWater), true), id => Game.Shows(TextManager.GetText(id)));
    }

    [Fact]
    public void Pause_StopsTimeAndRestartsFromTheMenu()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(3);
        // Escape must pause with Time.timeScale 0 and show three choices; Down then Return picks
        // restart, which must restore timeScale 1, print "scene: MainScene" a second time and
        // leave the death count at 1.
        Game.Press(KeyCode.Escape);
        Assert.True(PauseMenuManager.Instance.IsGamePaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Shows("resume") && Game.Shows("restart") && Game.Shows("menu"));
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Return, 60);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, Game.Output.ToString().Split('\n').Count(l => l.StartsWith("scene: MainScene")));
        Assert.Equal(1, TextManager.CurrentDeathTimes);
    }

    [Fact]
    public void Space_FliesToHeightFiftyMeetsTheSunAndGoesHome()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(3);
        ScaleManager.Instance.CurrentScale = WorldScales.SCALE4;
        HashSet<string> seen = new HashSet<string>();
        bool sun = false;
        // With the world at SCALE4 the game is stepped for up to 6000 frames until "sound:
        // InsideHouse" has been printed twice; each frame's screen text is collected and the Sun
        // clone looked for.
        for (int i = 0; i < 6000 && !Game.Printed("sound: InsideHouse", 2); i++)
        {
            Game.Frames(1);
            seen.UnionWith(Player.Screen);
            sun |= Object.FindObjectsOfType(typeof(SpriteRenderer)).Any(r => r.name == "Sun(Clone)");
        }
        // Back home the height must be 0, the sun and the greeting must have been seen with at
        // least one universe text for height 10, 25, 35 or 45, the return count saved as 1 and the
        // score not marked as from a death.
        Assert.True(FlammableManager.Instance.CurrentHeight == 0 && sun);
        Assert.True(seen.Overlaps(new[] { 10, 25, 35, 45 }.SelectMany(h => TextManager.GetTextIds(new TextModel(TextType.Universe, h), true)).Select(TextManager.GetText)));
        Assert.Contains("Hello, little light.", seen);
        Assert.Equal(1, PlayerPrefs.GetInt(TextManager.RETURN_CNT));
        Assert.False(ScoreManager.Instance.IsFromDeath);
    }

    [Fact]
    public void Hazards_WaterDrainsFuelShrinksAndDouses()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(2);
        FlammableObjectControl match = Game.Fire;
        int fuel = FlammableManager.Instance.CurrentFuel;
        // A puddle with 5 as its last argument, under the match, must take at least 20 x 5 = 100
        // fuel in 20 frames and spawn steam as its child.
        NegativeObjectControl puddle = Game.Place<NegativeObjectControl>(
            BurningScenes.Water(NegativeObjectControl.Type.NegativeArea, "Puddle", 1.4f, 0.2f, 5), match.transform.position.x, 0.1f);
        Game.Frames(20);
        Assert.True(FlammableManager.Instance.CurrentFuel <= fuel - 20 * 5);
        Assert.Contains(puddle.transform.Cast<Transform>(), t => t.name == "Steam(Clone)");
        // The puddle is removed so only the bucket at x = 0.9 acts; holding A for 20 frames must
        // shrink it below 0.1 scale and cost at least 500 fuel.
        Object.Destroy(puddle.gameObject);
        NegativeObjectControl bucket = Game.Place<NegativeObjectControl>(
            BurningScenes.Water(NegativeObjectControl.Type.NegativeObject, "Bucket", 0.4f, 0.4f, 500), 0.9f, 0.2f);
        fuel = FlammableManager.Instance.CurrentFuel;
        Game.Hold(KeyCode.A, 20);
        Assert.True(bucket.transform.localScale.x < 0.1f);
        Assert.True(FlammableManager.Instance.CurrentFuel <= fuel - 500);
        Assert.True(Game.Printed("sound: Negative_Objects"));
    }

    [Fact]
    public void TouchControls_PadAndJumpButtonsAndTheCheat()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(3);
        FlammableObjectControl match = Game.Fire;
        float x = match.transform.position.x;
        // A 30-frame touch at (150, 500) must show the left button pressed and the right one idle
        // after 15 frames, and move the match more than 0.2 left after 30.
        Player.Touch(150f, 500f, 30);
        Game.Frames(15);
        Assert.True(Game.Shows("[LeftButtonPressed]") && Game.Shows("[RightButton]"));
        Game.Frames(15);
        Assert.True(match.transform.position.x < x - 0.2f);
        // A touch at (900, 400) must press the up button and give the match upward velocity.
        Player.Touch(900f, 400f, 12);
        Game.Frames(6);
        Assert.True(Game.Shows("[UpButtonPressed]"));
        Assert.True(match.rigidbody2D.velocity.y > 0f);
        Game.Frames(6);
        // Four touches held together along y = 50 for 250 frames must turn on invincibility and
        // show CHEATING.
        foreach (float fx in new[] { 700f, 800f, 900f, 1000f }) Player.Touch(fx, 50f, 250);
        Game.Frames(250);
        Assert.True(FlammableManager.Instance.IsInvincible && Game.Shows("CHEATING"));
    }

    [Fact]
    public void Sound_MusicPerZoneAndEffectsObeyTheMenu()
    {
        Game.Burning(SceneManager.OPEN_SCENE);
        // Two rounds of Down and Return switch sound effects off; in the main scene the music
        // still starts and a W jump must make no Jump S1, until effects are switched on directly,
        // 60 frames pass and W is held for 2 frames.
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Return);
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Return);
        Assert.True(Game.Shows("sound: off"));
        Application.LoadLevel(SceneManager.MAIN_SCENE);
        Game.Frames(3);
        Assert.True(Game.Printed("sound: InsideHouse"));
        Game.Hold(KeyCode.W, 12);
        Assert.False(Game.Printed("sound: Jump S1"));
        AudioManager.IsSFXEnabled = true;
        Game.Frames(60);
        Game.Hold(KeyCode.W, 2);
        Assert.True(Game.Printed("sound: Jump S1"));
        // With music off, changing to the outside zone must not print its track.
        AudioManager.IsBGMEnabled = false;
        AudioManager.Instance.ChangeZone(new EnvironmentModel(WorldScales.SCALE1, BlockType.OutsideHouse));
        Assert.False(Game.Printed("sound: OutsideHouse"));
    }

    [Fact]
    public void EditorMenuCalls_EachWorksWhenCalled()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        Game.Frames(2);
        // These call the methods directly instead of through input: clearing a slot that holds a
        // flammable, resetting the best score and the return count, adding and clearing wander
        // targets, resizing the fore wall, pausing and changing scene.
        SlotControl slot = Object.FindObjectsOfType(typeof(SlotControl)).Cast<SlotControl>().First(s => s.GetComponentInChildren<FlammableObjectControl>() != null);
        slot.Clear();
        Assert.Null(slot.GetComponentInChildren<FlammableObjectControl>());
        PlayerPrefs.SetInt(ScoreManager.HIGHEST_SCORE, 99);
        ScoreManager.Instance.ResetScore();
        Assert.Equal(0, PlayerPrefs.GetInt(ScoreManager.HIGHEST_SCORE));
        PlayerPrefs.SetInt(TextManager.RETURN_CNT, 3);
        TextManager.Instance.ClearReturnTimes();
        Assert.Equal(0, PlayerPrefs.GetInt(TextManager.RETURN_CNT));
        WanderBehavior wander = Game.Place<WanderBehavior>(BurningScenes.Mover<WanderBehavior>("Bird"), 5f, 3f);
        wander.AddTarget();
        // AddTarget records the bird's own position, (5, 3, 0), as the single target.
        Assert.Equal(new Vector3(5f, 3f, 0f), wander.Targets.Single());
        wander.ClearTargets();
        Assert.Empty(wander.Targets);
        ForeWallControl wall = Object.FindObjectOfType<ForeWallControl>();
        // A negative width makes CheckWidth compute it anew, within 0.01 of 7.111111 / 3, about
        // 2.37.
        wall.Width = -1f;
        wall.CheckWidth();
        Assert.True(Mathf.Abs(wall.Width - 7.111111f / 3f) < 0.01f);
        PauseMenuManager.Instance.PauseGame();
        Assert.Equal(0f, Time.timeScale);
        PauseMenuManager.Instance.UnpauseGame();
        Assert.Equal(1f, Time.timeScale);
        // ChangeScene from the main scene must reach the end scene within 60 frames.
        SceneManager.Instance.ChangeScene();
        Game.Frames(60);
        Assert.Equal(SceneManager.END_SCENE, Game.Scene);
    }
}
