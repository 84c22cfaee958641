/*
 * Checks scenery that acts by itself in the main scene: a fore wall, movers built from
 * BurningScenes prefabs, a rocket and a table's baby part. Most tests place objects away from the
 * start and let frames pass, then set a state or move the fire and check the reaction some frames
 * later.
 */
using UnityEngine;

// What moves or changes by itself: fore walls, objects with an AutoBehavior, and baby parts.
public class SceneryRuleTests
{
    [Fact]
    public void ForeWall_FadesWhileTheFireIsBehindIt()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        ForeWallControl wall = Object.FindObjectOfType<ForeWallControl>();
        SpriteRenderer look = wall.GetComponent<SpriteRenderer>();
        Game.Frames(60);
        Assert.True(look.color.a > 0.9f);
        // Moving the single burning object onto the wall fades it from nearly opaque to nearly
        // clear within 60 frames.
        Game.Fire.transform.position = wall.transform.position;
        Game.Frames(60);
        Assert.True(look.color.a < 0.1f);
    }

    [Fact]
    public void Movers_WanderHangAndFloatUntilFireStopsThem()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        FlammableObjectControl cat = Game.Place<FlammableObjectControl>(BurningScenes.Mover<AdvancedWanderBehavior>("Cat"), -20f, 0.25f);
        FlammableObjectControl lamp = Game.Place<FlammableObjectControl>(BurningScenes.Mover<HangingBehavior>("Ceiling Lamp"), -30f, 3f);
        FlammableObjectControl balloon = Game.Place<FlammableObjectControl>(BurningScenes.Mover<KinematicBehavior>("Balloon"), -40f, 3f);
        Game.Frames(120);
        Assert.NotEqual(-20f, cat.transform.position.x, 1);
        // The lamp settles 0.25 × 0.75 = 0.1875 below where it was placed.
        Assert.Equal(3f - 0.25f * 0.75f, lamp.transform.position.y, 2);
        Assert.True(balloon.rigidbody2D.isKinematic && balloon.transform.position.y > 2.5f);
        // Setting ONFIRE stops the cat's wandering, drops the lamp and balloon below y 2, and
        // takes the balloon off kinematic so it falls.
        foreach (FlammableObjectControl mover in new[] { cat, lamp, balloon }) mover.CurrentState = FlammableStates.ONFIRE;
        Game.Frames(30);
        Assert.True(cat.GetComponent<AutoBehavior>().IsStopped);
        Assert.True(lamp.transform.position.y < 2f && balloon.transform.position.y < 2f);
        Assert.False(balloon.rigidbody2D.isKinematic);
    }

    [Fact]
    public void Rocket_TakesOffOnceItBurns()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        FlammableObjectControl rocket = Game.Place<FlammableObjectControl>(BurningScenes.Mover<RocketingBehavior>("Rocket"), -20f, 3f);
        // RocketTime is cut to 1 so the whole flight fits in the frames played. The rocket falls
        // before it burns, rises above 3.5 once lit, then falls again.
        rocket.GetComponent<RocketingBehavior>().RocketTime = 1f;
        Game.Frames(20);
        Assert.True(rocket.rigidbody2D.velocity.y < 0f);
        rocket.CurrentState = FlammableStates.ONFIRE;
        Game.Frames(10);
        Assert.True(rocket.rigidbody2D.velocity.y > 3.5f);
        Game.Frames(120);
        Assert.True(rocket.rigidbody2D.velocity.y < 0f);
    }

    [Fact]
    public void BabyPart_PassesCollisionsToItsParentAndFollowsItsLook()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        FlammableObjectControl table = Game.Place<FlammableObjectControl>(BurningScenes.Table(), -20f, 0.3f);
        SpriteRenderer top = table.GetComponentInChildren<FlammableBabyControl>().GetComponent<SpriteRenderer>();
        Game.Frames(2);
        FlammableObjectControl fire = Game.Fire;
        // The fire touches only the tabletop, yet the whole table catches fire, and the top's
        // sprite changes to its on-fire look.
        fire.transform.position = top.transform.position + new Vector3(0f, 0.2f, 0f);
        Game.Frames(3);
        Assert.Equal(FlammableStates.ONFIRE, table.CurrentState);
        Assert.Equal("Tabletop (on fire)", top.sprite.name);
        // A chair placed on the table catches from it, and the tabletop turns to its black look.
        FlammableObjectControl chair = Game.Place<FlammableObjectControl>(
            BurningScenes.Flammable("Chair", WorldScales.SCALE1, 0.3f, 0.3f, 40, 10f, RarityNames.Common), -20f, 0.95f);
        Game.Frames(3);
        Assert.Equal(FlammableStates.ONFIRE, chair.CurrentState);
        Assert.Equal("Tabletop (black)", top.sprite.name);
    }
}
