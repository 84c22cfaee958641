/*
 * Plays the jam game's scenes through Game's key presses and checks what each job shows, prints
 * and changes. Level 0 is the title, 1 the level with Box, Calender and the obstacles, and 2 the
 * end screen, as the loaded-level checks show. Level tests wait five frames after loading so the
 * characters are set up before input.
 */
using UnityEngine;

// One test for each job of the jam game, played from its scenes as the player would.
public class JamJobTests
{
    /// <summary>
    /// Only active fire objects count; the tests expect this number to follow Life.
    /// </summary>
    private static int FiresShown(CharactorControl c) { return c.Fires.Count(f => f.activeSelf); }

    [Fact]
    public void Title_AnArrowFadesOutAndStartsTheLevel()
    {
        Game.Jam(0);
        Assert.True(Game.Shows("[Title]"));
        Game.Press(KeyCode.UpArrow);
        Assert.True(Game.Printed("sound: Arrow Select"));
        Assert.True(Game.Shows("[Black]"));
        Game.Frames(40);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void RollingFlame_TipsOverJumpsAndPaysLives()
    {
        Game.Jam(1);
        Game.Frames(5);
        CharactorControl box = Game.Charactor("Box");
        Assert.Equal(5, FiresShown(box));
        float x = box.transform.position.x;
        // Each press is followed by 80 frames so a tip-over finishes before the next one. The D,
        // A, D tips keep 5 lives, then one A and one W jump each cost one, leaving 3 lives and 3
        // shown fires.
        Game.Press(KeyCode.D, 80);
        Assert.True(box.transform.position.x > x + 1f);
        Game.Press(KeyCode.A, 80);
        Game.Press(KeyCode.D, 80);
        Assert.Equal(5, box.Life);
        Game.Press(KeyCode.A, 80);
        Assert.Equal(4, box.Life);
        Game.Press(KeyCode.W, 80);
        Assert.Equal(3, box.Life);
        Assert.Equal(3, FiresShown(box));
        Assert.Equal(box.transform, Camera.main.GetComponent<CameraFollow>().FocusPoint);
    }

    [Fact]
    public void PassingTheFlame_LightsTheCalenderWhichFliesUp()
    {
        Game.Jam(1);
        Game.Frames(5);
        CharactorControl box = Game.Charactor("Box");
        CharactorControl calender = Game.Charactor("Calender");
        // Three D tips roll Box into the Calender. Box ends dead with the Obstacle tag and a black
        // sprite, while the lit Calender rises above y 3.
        for (int i = 0; i < 3; i++) Game.Press(KeyCode.D, 80);
        Assert.True(calender.IsEnabled && box.IsDead);
        Assert.Equal("Obstacle", box.tag);
        Assert.Equal("Black Box", box.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(calender.transform.position.y > 3f);
        Assert.True(Game.Printed("sound: Engulf Short") && Game.Printed("sound: Calender 2"));
        Game.Hold(KeyCode.A, 60);
        Assert.True(calender.transform.position.x < 6f);
        // After 400 idle frames the Calender has 2 lives left.
        Game.Frames(400);
        Assert.Equal(2, calender.Life);
    }

    [Fact]
    public void TheLight_TurnsObstaclesFlammableForElevenSeconds()
    {
        Game.Jam(1);
        Game.Frames(5);
        // Lighting the Calender also starts the light. Background music is muted and obstacles
        // turn Flammable with a white sprite. 660 frames later, eleven seconds at 60 a second, the
        // tag and volume are back.
        for (int i = 0; i < 3; i++) Game.Press(KeyCode.D, 80);
        Game.Frames(30);
        Assert.True(Game.Printed("sound: 8-Bit Flame") && Game.Printed("sound: Light Fixture Song"));
        Assert.Equal(0f, GameObject.FindGameObjectWithTag("BGMPlayer").GetComponent<AudioSource>().volume);
        CharactorControl obstacle = Game.Charactor("Obstacle2");
        Assert.Equal("Flammable", obstacle.tag);
        Assert.Equal("White Obstacle", obstacle.GetComponent<SpriteRenderer>().sprite.name);
        Game.Frames(660);
        Assert.Equal("Obstacle", obstacle.tag);
        Assert.Equal(1f, GameObject.FindGameObjectWithTag("BGMPlayer").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void TheEnd_ShowsTheDamageAndPlaysAgain()
    {
        Game.Jam(1);
        Game.Frames(5);
        // Five jumps spend all five lives. 200 frames later the end scene shows zero damage and
        // score, and Space goes back to the level.
        for (int i = 0; i < 5; i++) Game.Press(KeyCode.W, 80);
        Assert.Equal(0, Game.Charactor("Box").Life);
        Game.Frames(200);
        Assert.Equal(2, Application.loadedLevel);
        Assert.True(Game.Shows("YOUR DAMAGE $ 0") && Game.Shows("HIGH SCORE $ 0"));
        Assert.Contains(Player.Screen, s => s.StartsWith("Tip: "));
        Game.Press(KeyCode.Space, 60);
        Assert.Equal(1, Application.loadedLevel);
    }
}
