/*
 * Checks finer rules of the jam game with the same Game helpers: airborne movement, landing after
 * passing the flame, the saved score and quitting from the end scene.
 */
using UnityEngine;

// The jam game's rules behind its jobs: sliding in the air, landing, lit obstacles, the score and quitting.
public class JamRuleTests
{
    [Fact]
    public void Box_InTheAirSlidesInsteadOfRolling()
    {
        Game.Jam(1);
        Game.Frames(5);
        CharactorControl box = Game.Charactor("Box");
        Game.Press(KeyCode.W, 10);
        Game.Hold(KeyCode.D, 10);
        // While airborne after W, holding D sets horizontal speed to a quarter of JumpSpeed rather
        // than tipping. The jump costs one life and the later A presses cost none.
        Assert.Equal(box.JumpSpeed * 0.25f, box.rigidbody2D.velocity.x, 3);
        Game.Frames(60);
        Assert.Equal(4, box.Life);
        for (int i = 0; i < 3; i++) Game.Press(KeyCode.A, 80);
        Assert.Equal(4, box.Life);
    }

    [Fact]
    public void Calender_LandingOnALitObstacleKeepsItsLivesAndPassesTheFlame()
    {
        Game.Jam(1);
        Game.Frames(5);
        for (int i = 0; i < 3; i++) Game.Press(KeyCode.D, 80);
        // Holding D steers the lit Calender onto Obstacle1. The Calender dies with its 3 lives and
        // Obstacle1 is lit; 660 frames on it stays Flammable while Obstacle0 is back to Obstacle.
        Game.Hold(KeyCode.D, 150);
        Game.Frames(150);
        CharactorControl calender = Game.Charactor("Calender"), obstacle = Game.Charactor("Obstacle1");
        Assert.True(calender.IsDead && obstacle.IsEnabled);
        Assert.Equal(3, calender.Life);
        Game.Frames(660);
        Assert.Equal("Flammable", obstacle.tag);
        Assert.Equal("Obstacle", Game.Charactor("Obstacle0").tag);
    }

    [Fact]
    public void ScoreSystem_RaisesTheHighestOnlyWhenBeaten()
    {
        Game.Jam(1);
        PlayerPrefs.SetInt("Highest", 10);
        ScoreSystemControl score = Object.FindObjectOfType<ScoreSystemControl>();
        // ChangePoint adds to CurrentPlayer: 3 leaves the saved 10, and 3 + 8 = 11 beats it, so
        // Highest becomes 11.
        score.ChangePoint(3);
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentPlayer"));
        Assert.Equal(10, PlayerPrefs.GetInt("Highest"));
        score.ChangePoint(8);
        Assert.Equal(11, PlayerPrefs.GetInt("Highest"));
    }

    [Fact]
    public void EndScene_EscapeQuits()
    {
        Game.Jam(2);
        Game.Press(KeyCode.Escape);
        Assert.True(Player.HasQuit);
    }
}
