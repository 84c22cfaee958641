/*
 * Checks the rules of level generation by calling the generators directly instead of playing. The
 * pure model checks need no scene, while the others load the main scene first. EmptyBlock makes a
 * bare block at its own x, and Fill runs GenerateFlammables on one slot and reads back only the
 * block's direct FlammableObjectControl children. Junk is a one-unit flammable, so positions and
 * counts can be worked out from Slot's 10-wide area.
 */
using UnityEngine;

// The rules level generation rests on: environments, block conditions, slot filling, tags and rarity.
public class GenerationRuleTests
{
    /// <summary>
    /// The 1f, 1f sizes make one Junk take one unit of width, which the position and count checks
    /// below rely on.
    /// </summary>
    private static GameObject Junk(string name = "Junk", RarityNames rarity = RarityNames.Common)
    {
        return BurningScenes.Flammable(name, WorldScales.SCALE1, 1f, 1f, 10, 10f, rarity);
    }

    private static BlockControl EmptyBlock(float x)
    {
        GameObject go = new GameObject("Test Block");
        go.transform.position = new Vector3(x, 0f, 0f);
        return go.AddComponent<BlockControl>();
    }

    private static FlammableSlotModel Slot(float gapPercent)
    {
        // The area runs from x -5 to 5 and y 0 to 2 around the block. Min and max gap are equal,
        // so the gap between pieces is fixed rather than drawn.
        return new FlammableSlotModel { Area = new Rect(-5f, 0f, 10f, 2f), MinGapPercent = gapPercent, MaxGapPercent = gapPercent };
    }

    // What was placed in the slot itself, not in the slots of what was placed.
    private static List<FlammableObjectControl> Fill(BlockControl block, FlammableSlotModel slot, bool isFlipped, params GameObject[] prefabs)
    {
        // Pieces are parented to the block's own transform, which is where Placed looks. isFlipped
        // is passed straight through.
        block.GenerateFlammables(slot, block.transform.position, block.transform, prefabs.ToList(), false, 0, isFlipped);
        return Placed(block);
    }

    private static List<FlammableObjectControl> Placed(BlockControl block)
    {
        // Enumerating a Transform yields only its immediate children, so objects placed inside a
        // placed object's own slots are left out.
        return block.transform.Cast<Transform>().Select(t => t.GetComponent<FlammableObjectControl>()).Where(f => f != null).ToList();
    }

    [Fact]
    public void EnvironmentModel_TheTypesTensDigitIsTheScalesRank()
    {
        Assert.True(EnvironmentModel.IsScaleMatchType(WorldScales.SCALE1, BlockType.OutsideHouse));
        Assert.True(EnvironmentModel.IsScaleMatchType(WorldScales.SCALE2, BlockType.Town));
        Assert.True(EnvironmentModel.IsScaleMatchType(WorldScales.SCALE3, BlockType.Ocean));
        Assert.True(EnvironmentModel.IsScaleMatchType(WorldScales.SCALE4, BlockType.OuterSpace));
        Assert.False(EnvironmentModel.IsScaleMatchType(WorldScales.SCALE1, BlockType.Streets));
        Assert.False(EnvironmentModel.IsScaleMatchType(WorldScales.NONE, BlockType.InsideHouse));
        Assert.False(EnvironmentModel.IsScaleMatchType(WorldScales.SCALE_LAST_VALUE, BlockType.OuterSpace));
    }

    [Fact]
    public void EnvironmentModel_RandomAndChangedTypesStayInTheScale()
    {
        Player.Reset();
        HashSet<BlockType> types = new HashSet<BlockType>();
        // Sixty draws are enough to see all three SCALE3 types counted below. Each time,
        // ChangeType on City must give a different type with the same tens digit.
        for (int i = 0; i < 60; i++)
        {
            EnvironmentModel e = EnvironmentModel.GenerateRandomEnvironment(WorldScales.SCALE3);
            Assert.True(e.Scale == WorldScales.SCALE3 && !e.IsHero && EnvironmentModel.IsScaleMatchType(e.Scale, e.Type));
            types.Add(e.Type);
            BlockType other = EnvironmentModel.ChangeType(BlockType.City);
            Assert.True(other != BlockType.City && (int)other / 10 == 3);
        }
        Assert.Equal(3, types.Count);
        Assert.Equal(BlockType.OuterSpace, EnvironmentModel.ChangeType(BlockType.OuterSpace));
        // Equality and hashing cover scale, type and the hero flag. A copy made by the copy
        // constructor finds the key, but the same scale and type without the hero flag does not.
        Dictionary<EnvironmentModel, int> blocks = new Dictionary<EnvironmentModel, int> { { new EnvironmentModel(WorldScales.SCALE1, BlockType.Town, true), 1 } };
        Assert.True(blocks.ContainsKey(new EnvironmentModel(new EnvironmentModel(WorldScales.SCALE1, BlockType.Town, true))));
        Assert.False(blocks.ContainsKey(new EnvironmentModel(WorldScales.SCALE1, BlockType.Town)));
    }

    [Fact]
    public void BlockCondition_AllowsItsStatesAndTemperatureRangeOnly()
    {
        BlockConditionModel condition = new BlockConditionModel { States = new List<GameStates> { GameStates.REGULAR }, MinTemp = 5, MaxTemp = 10 };
        // A null condition allows any state and temperature. The range is inclusive, so 5 and 10
        // pass while 4 and 11 fail. An empty condition allows TRANSITION, which one listing only
        // REGULAR refuses.
        Assert.True(BlockConditionModel.IsConditionSatisfied(GameStates.STARTING, 0, null));
        Assert.True(BlockConditionModel.IsConditionSatisfied(GameStates.REGULAR, 5, condition));
        Assert.True(BlockConditionModel.IsConditionSatisfied(GameStates.REGULAR, 10, condition));
        Assert.False(BlockConditionModel.IsConditionSatisfied(GameStates.REGULAR, 4, condition));
        Assert.False(BlockConditionModel.IsConditionSatisfied(GameStates.REGULAR, 11, condition));
        Assert.False(BlockConditionModel.IsConditionSatisfied(GameStates.TRANSITION, 7, condition));
        Assert.True(BlockConditionModel.IsConditionSatisfied(GameStates.TRANSITION, 7, new BlockConditionModel()));
    }

    [Fact]
    public void GenerateLevel_ChangesTypesMakesHeroBlocksAndKeepsConditions()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        // Thirty levels give enough random draws to see a changed-type block (-s1t11) and a hero
        // block, and at the starting temperature no Attic block is generated.
        for (int i = 0; i < 30; i++) FlammableManager.Instance.GenerateLevel();
        List<string> names = FlammableManager.Instance.BlockHolder.GetComponentsInChildren<BlockControl>().Select(b => b.name).ToList();
        Assert.Contains(names, n => n.Contains("-s1t11"));
        Assert.Contains(names, n => n.Contains("Hero"));
        Assert.DoesNotContain(names, n => n.Contains("Attic"));
        // Once the temperature is set to 5, an Attic block is expected within ten more levels.
        TemperatureManager.Instance.SetTemp(5);
        for (int i = 0; i < 10; i++) FlammableManager.Instance.GenerateLevel();
        Assert.Contains(FlammableManager.Instance.BlockHolder.GetComponentsInChildren<BlockControl>(), b => b.name.Contains("Attic"));
    }

    [Fact]
    public void GenerateFlammables_FillsLeftToRightWithGapsAndStopsWhenFull()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        // Trace: Junk is 1 wide and the gap is 10% of the 10-wide area, i.e. 1 unit. So centres
        // start at -5 + 0.5 = -4.5 and step by 2: -4.5, -2.5, -0.5, 1.5, 3.5. A sixth piece would
        // end at 6, past the edge at 5.
        List<float> xs = Fill(EmptyBlock(100f), Slot(10f), false, Junk()).Select(f => f.transform.position.x - 100f).ToList();
        Assert.Equal(new[] { -4.5f, -2.5f, -0.5f, 1.5f, 3.5f }, xs.Select(x => (float)Math.Round(x, 2)));
        // Flipped filling takes the same steps from the right edge. Each piece sits at y 0.5, half
        // a unit above the area's bottom.
        List<FlammableObjectControl> flipped = Fill(EmptyBlock(200f), Slot(10f), true, Junk());
        Assert.Equal(new[] { 4.5f, 2.5f, 0.5f, -1.5f, -3.5f }, flipped.Select(f => (float)Math.Round(f.transform.position.x - 200f, 2)));
        Assert.All(flipped, f => Assert.Equal(0.5f, f.transform.position.y, 2));
        // With no gap, ten 1-wide pieces fill the 10-wide area exactly.
        List<float> gaps = Fill(EmptyBlock(300f), Slot(0f) , false, Junk()).Select(f => f.transform.position.x).ToList();
        Assert.Equal(10, gaps.Count);
        FlammableSlotModel wide = Slot(10f);
        // An area 0.8 wide cannot hold a 1-wide piece, so nothing is placed.
        wide.Area = new Rect(-0.4f, 0f, 0.8f, 2f);
        Assert.Empty(Fill(EmptyBlock(400f), wide, false, Junk()));
    }

    [Fact]
    public void GenerateFlammables_LeavesOutBannedNamesAndUnwantedTags()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        GameObject table = BurningScenes.Table(), lamp = BurningScenes.Mover<HangingBehavior>("Ceiling Lamp"), junk = Junk();
        FlammableSlotModel slot = Slot(0f);
        slot.Area = new Rect(-50f, 0f, 100f, 2f);
        // Junk is banned by name and only furniturebuilding is wanted, so of table, lamp and Junk
        // only the table is placed; Distinct folds repeated tables into one name.
        slot.BannedFlammables = new ListOfStrings { Strings = new List<string> { "Junk" } };
        slot.PrioritizedTags = new List<TagModel> { new TagModel { Tag = ObjectTag.furniturebuilding } };
        List<string> names = Fill(EmptyBlock(100f), slot, false, table, lamp, junk).Select(f => f.name).Distinct().ToList();
        Assert.Equal(new[] { "Table(Clone)" }, names);
        slot.BannedFlammables = null;
        // Next, an excluded hanging tag removes only the lamp, and Junk is allowed again.
        slot.PrioritizedTags = new List<TagModel> { new TagModel { Tag = ObjectTag.hanging, isExclude = true } };
        names = Fill(EmptyBlock(300f), slot, false, table, lamp, junk).Select(f => f.name).ToList();
        Assert.Contains("Junk(Clone)", names);
        Assert.DoesNotContain(names, n => n.StartsWith("Ceiling Lamp"));
    }

    [Fact]
    public void GenerateFlammables_DrawsTheRarityOrAnyWhenNoneHasIt()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        // Rare gets probability 1 and every other group 0. UpdateRarity must run before the draws
        // see the change.
        foreach (RarityManager.RarityGroup group in RarityManager.Instance.RarityGroups)
        {
            group.Probability = group.Name == RarityNames.Rare ? 1f : 0f;
        }
        RarityManager.Instance.UpdateRarity();
        FlammableSlotModel slot = Slot(0f);
        // Only Gem is Rare, so every piece drawn is Gem. With no Rare piece on offer, the fill
        // still places ten Junk.
        Assert.All(Fill(EmptyBlock(100f), slot, false, Junk(), Junk("Gem", RarityNames.Rare)), f => Assert.Equal("Gem(Clone)", f.name));
        Assert.Equal(10, Fill(EmptyBlock(200f), slot, false, Junk()).Count);
        // A slot with no rarities draws Common, as the rarity manager test shows for null, so only
        // Junk is placed.
        slot.Rarities = null;
        Assert.All(Fill(EmptyBlock(300f), slot, false, Junk(), Junk("Gem", RarityNames.Rare)), f => Assert.Equal("Junk(Clone)", f.name));
    }

    [Fact]
    public void GenerateFlammables_FillsTheSlotsOfWhatItPlaces()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        BlockControl block = EmptyBlock(100f);
        FlammableSlotModel slot = Slot(0f);
        // An area 1.6 wide takes a single table. The checks then follow the nesting: the table's
        // slot holds one item above y 1, that item's slot holds one more, and the slot below that
        // stays empty.
        slot.Area = new Rect(-0.8f, 0f, 1.6f, 2f);
        Fill(block, slot, false, BurningScenes.Table());
        SlotControl onTable = block.GetComponentInChildren<SlotControl>();
        FlammableObjectControl[] onTop = onTable.transform.Cast<Transform>().Select(t => t.GetComponent<FlammableObjectControl>()).ToArray();
        Assert.Single(onTop);
        Assert.True(onTop[0].transform.position.y > 1f);
        SlotControl nested = onTop[0].GetComponentInChildren<SlotControl>();
        Assert.Single(nested.GetComponentsInChildren<FlammableObjectControl>());
        Assert.Null(nested.GetComponentInChildren<FlammableObjectControl>().GetComponentInChildren<SlotControl>().GetComponentInChildren<FlammableObjectControl>());
    }

    [Fact]
    public void DestroySprites_HandsOnWhatIsBehindAndKeepsABlockWithAChildAhead()
    {
        Game.Burning(SceneManager.MAIN_SCENE);
        // Unlike EmptyBlock this is a full block prefab, placed at x 100, so Junk centres lie from
        // 95.5 to 103.5.
        BlockControl block = Game.Place<BlockControl>(BurningScenes.Block("Test Block", WorldScales.SCALE1, BlockType.OutsideHouse, false), 100f, 0f);
        List<FlammableObjectControl> placed = Fill(block, Slot(10f), false, Junk());
        // DestroySprites returns true only when the block itself goes. Removal of pieces takes
        // effect over frames, hence Frames(3) before the pieces are checked.
        Assert.False(block.DestroySprites(-1f, true));
        Assert.False(block.DestroySprites(98f, false));
        Game.Frames(3);
        Assert.True(placed[0] == null && placed[1] != null);
        // With the last piece moved ahead to x 120, a cut-off of 110 removes pieces behind but
        // keeps the block. At 130 nothing is ahead, and the block goes.
        placed[4].transform.position = new Vector3(120f, 0.5f, 0f);
        Assert.False(block.DestroySprites(110f, false));
        Game.Frames(10);
        Assert.True(block != null && placed[4] != null && placed[3] == null);
        Assert.True(block.DestroySprites(130f, false));
    }
}
