/*
 * Checks the Burning World's managers one rule at a time. Static methods are called directly, and
 * where a scene is needed one is loaded first through Game.Burning. Scores, death checks and
 * return counts are kept in PlayerPrefs, so tests set those keys before loading a scene to choose
 * how it starts.
 */
using UnityEngine;

// The rules of the Burning World's managers: rarity, tags, scales, texts, temperature, fuel, score, scenes.
public class ManagerRuleTests
{
    [Fact]
    public void RarityManager_OrdersAndNormalisesGroupsAndDrawsOnlyAllowedNames()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        RarityManager rarity = RarityManager.Instance;
        // Trace: only one of the two Common groups counts. Missing names are added at 0 in enum
        // order, and the rest are scaled to sum 100, so Common 10 and Rare 30 out of 40 become 25
        // and 75.
        rarity.RarityGroups = new List<RarityManager.RarityGroup>
        {
            new RarityManager.RarityGroup(RarityNames.Rare) { Probability = 30f },
            new RarityManager.RarityGroup(RarityNames.Common) { Probability = 10f },
            new RarityManager.RarityGroup(RarityNames.Common) { Probability = 10f },
        };
        rarity.UpdateRarity();
        Assert.Equal(Utility.GetEnumValues<RarityNames>(), rarity.RarityGroups.Select(g => g.Name));
        Assert.Equal(new[] { 25f, 0f, 75f, 0f, 0f }, rarity.RarityGroups.Select(g => (float)Math.Round(g.Probability, 3)));
        // A null or empty allowed list gives Common. With Common and Rare allowed, 100 draws see
        // both; with only Rare, every draw is Rare.
        Assert.Equal(RarityNames.Common, rarity.SelectRarityType(null));
        Assert.Equal(RarityNames.Common, rarity.SelectRarityType(new List<RarityNames>()));
        HashSet<RarityNames> drawn = new HashSet<RarityNames>();
        for (int i = 0; i < 100; i++) drawn.Add(rarity.SelectRarityType(new List<RarityNames> { RarityNames.Common, RarityNames.Rare }));
        Assert.Equal(new HashSet<RarityNames> { RarityNames.Common, RarityNames.Rare }, drawn);
        for (int i = 0; i < 50; i++) Assert.Equal(RarityNames.Rare, rarity.SelectRarityType(new List<RarityNames> { RarityNames.Rare }));
        // When every probability is zero, the first group takes the whole 100.
        rarity.RarityGroups.ForEach(g => g.Probability = 0f);
        rarity.UpdateRarity();
        Assert.Equal(100f, rarity.RarityGroups[0].Probability);
    }

    [Fact]
    public void CheckTags_WantsIncludedTagsAndRefusesExcludedOnes()
    {
        FlammableSlotModel slot = new FlammableSlotModel();
        // With no PrioritizedTags any tags pass. With them, null tags still pass, but an object
        // needs at least one included tag and must carry no excluded one.
        Assert.True(slot.CheckTags(new List<ObjectTag> { ObjectTag.animal }));
        slot.PrioritizedTags = new List<TagModel> { new TagModel { Tag = ObjectTag.animal }, new TagModel { Tag = ObjectTag.trash, isExclude = true } };
        Assert.True(slot.CheckTags(null));
        Assert.True(slot.CheckTags(new List<ObjectTag> { ObjectTag.animal, ObjectTag.flying }));
        Assert.False(slot.CheckTags(new List<ObjectTag> { ObjectTag.flying }));
        Assert.False(slot.CheckTags(new List<ObjectTag> { ObjectTag.animal, ObjectTag.trash }));
    }

    [Fact]
    public void ScaleManager_StepsThroughTheScalesAndStopsAtTheEnds()
    {
        // Next and previous stop at SCALE4 and SCALE1 instead of wrapping around.
        Assert.Equal(WorldScales.SCALE2, ScaleManager.GetNextScale(WorldScales.SCALE1));
        Assert.Equal(WorldScales.SCALE4, ScaleManager.GetNextScale(WorldScales.SCALE3));
        Assert.Equal(WorldScales.SCALE4, ScaleManager.GetNextScale(WorldScales.SCALE4));
        Assert.Equal(WorldScales.SCALE3, ScaleManager.GetPreviousScale(WorldScales.SCALE4));
        Assert.Equal(WorldScales.SCALE1, ScaleManager.GetPreviousScale(WorldScales.SCALE1));
        Game.Burning(SceneManager.MAIN_SCENE);
        // After NONE is assigned, the scale reads SCALE1 and exactly one error has been logged.
        ScaleManager.Instance.CurrentScale = WorldScales.NONE;
        Assert.Equal(WorldScales.SCALE1, ScaleManager.Instance.CurrentScale);
        Assert.Single(Player.Errors);
    }

    [Fact]
    public void TextManager_PicksTheListForTheCountOrNothing()
    {
        // The count chooses a list: 4 gives 103, and 5 gives both 104 and 105 when the second
        // argument is true, or one of them when false. 6 has no list, so nothing comes back.
        Assert.Equal(new[] { 103 }, TextManager.GetTextIds(new TextModel(TextType.Death, 4), false));
        Assert.Equal(new[] { 104, 105 }, TextManager.GetTextIds(new TextModel(TextType.Death, 5), true));
        Assert.Contains(TextManager.GetTextIds(new TextModel(TextType.Death, 5), false).Single(), new[] { 104, 105 });
        Assert.Empty(TextManager.GetTextIds(new TextModel(TextType.Death, 6), true));
        Game.Burning(SceneManager.MAIN_SCENE);
        // With six deaths no text from the count-0 death list appears on screen. Checking 50 and
        // then 25 puts one of the Universe texts for 25 on screen a frame later.
        TextManager.CurrentDeathTimes = 6;
        Game.Frames(70);
        Assert.DoesNotContain(Player.Screen, s => TextManager.GetTextIds(new TextModel(TextType.Death, 0), true).Select(TextManager.GetText).Contains(s));
        TextManager.Instance.CheckSpaceText(50);
        TextManager.Instance.CheckSpaceText(25);
        Game.Frames(1);
        Assert.Contains(TextManager.GetTextIds(new TextModel(TextType.Universe, 25), true), id => Game.Shows(TextManager.GetText(id)));
    }

    [Fact]
    public void StartMessages_AfterReturningFromSpaceTellTheReturnStory()
    {
        Game.Burning(SceneManager.OPEN_SCENE);
        // DEATH_CHECK 0 with RETURN_CNT 1 makes the main scene open with the return story: text
        // 200 after 70 frames, then "Hi there." 480 frames later.
        PlayerPrefs.SetInt(ScoreManager.DEATH_CHECK, 0);
        PlayerPrefs.SetInt(TextManager.RETURN_CNT, 1);
        Application.LoadLevel(SceneManager.MAIN_SCENE);
        Game.Frames(70);
        Assert.True(Game.Shows(TextManager.GetText(200)));
        Game.Frames(480);
        Assert.True(Game.Shows("Hi there."));
    }

    [Fact]
    public void Temperature_StaysInRangeAndSoundsEachTierItReaches()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        TemperatureManager temperature = TemperatureManager.Instance;
        // UpdateTemp adds to the current value, clamped to 0 below and MaxTemp above. Going from 4
        // to 5 sounds the first tier; reaching 4 does not.
        temperature.UpdateTemp(-5);
        Assert.Equal(0, temperature.CurrentTemp);
        temperature.UpdateTemp(4);
        Assert.False(Game.Printed("sound: Temp Up 1"));
        temperature.UpdateTemp(1);
        Assert.True(Game.Printed("sound: Temp Up 1"));
        temperature.UpdateTemp(temperature.MaxTemp - 5);
        Assert.True(Game.Printed("sound: Temp Up 5"));
        temperature.UpdateTemp(100);
        Assert.Equal(temperature.MaxTemp, temperature.CurrentTemp);
        temperature.ClearTemp();
        Assert.Equal(0, temperature.CurrentTemp);
    }

    [Fact]
    public void Fuel_RunningOutEndsTheGameOnceUnlessInvincible()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        FlammableManager flammables = FlammableManager.Instance;
        // While invincible, fuel stops at 0 without a game over. Once that is off, losing one more
        // unit ends the game and counts one death, and fuel added afterwards leaves it at 0.
        flammables.ToggleInvincible();
        flammables.ChangeFuel(-20000);
        Assert.Equal(0, flammables.CurrentFuel);
        Assert.False(flammables.IsGameOver);
        flammables.ToggleInvincible();
        flammables.ChangeFuel(-1);
        Assert.True(flammables.IsGameOver);
        Assert.Equal(1, TextManager.CurrentDeathTimes);
        flammables.ChangeFuel(500);
        Assert.Equal(0, flammables.CurrentFuel);
        Assert.Equal(5, PlayerPrefs.GetInt(ScoreManager.CURRENT_SCORE));
    }

    [Fact]
    public void Score_KeepsTheBestAndCarriesOnAfterSpace()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        // A saved best of 3 is raised to the current 5. With 90 saved, 5 + 15 = 20 does not beat
        // it.
        PlayerPrefs.SetInt(ScoreManager.HIGHEST_SCORE, 3);
        ScoreManager.Instance.SaveScore();
        Assert.Equal(5, PlayerPrefs.GetInt(ScoreManager.HIGHEST_SCORE));
        PlayerPrefs.SetInt(ScoreManager.HIGHEST_SCORE, 90);
        ScoreManager.Instance.ChangeScore(15);
        ScoreManager.Instance.SaveScore();
        Assert.Equal(90, PlayerPrefs.GetInt(ScoreManager.HIGHEST_SCORE));
        Assert.True(ScoreManager.Instance.IsFromDeath);
        // DEATH_CHECK 0 marks a return from space rather than a death. The reloaded scene sets it
        // back to 1 and the score carries on, so CURRENT_SCORE reads 25.
        PlayerPrefs.SetInt(ScoreManager.DEATH_CHECK, 0);
        Application.LoadLevel(SceneManager.MAIN_SCENE);
        Game.Frames(2);
        Assert.False(ScoreManager.Instance.IsFromDeath);
        Assert.Equal(1, PlayerPrefs.GetInt(ScoreManager.DEATH_CHECK));
        ScoreManager.Instance.SaveScore();
        Assert.Equal(25, PlayerPrefs.GetInt(ScoreManager.CURRENT_SCORE));
    }

    [Fact]
    public void SceneManager_FollowsTheLinksWithOneChangeAtATime()
    {
        Game.Burning(SceneManager.OPEN_SCENE);
        // ChangeScene(false) follows the links one scene per call: open, load, main, end, then
        // main again.
        foreach (string next in new[] { SceneManager.LOAD_SCENE, SceneManager.MAIN_SCENE, SceneManager.END_SCENE, SceneManager.MAIN_SCENE })
        {
            SceneManager.Instance.ChangeScene(false);
            Game.Frames(1);
            Assert.Equal(next, Game.Scene);
        }
        // A second change requested while one is running is ignored. The white fade shows and the
        // open scene loads, not the end scene.
        SceneManager.Instance.ChangeScene(SceneManager.OPEN_SCENE, true, true);
        SceneManager.Instance.ChangeScene(SceneManager.END_SCENE, false);
        Game.Frames(5);
        Assert.True(Game.Shows("[White]"));
        Game.Frames(40);
        Assert.Equal(SceneManager.OPEN_SCENE, Game.Scene);
    }
}
