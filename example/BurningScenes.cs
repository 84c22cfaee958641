// The Burning World build: OpenScene, LoadingScene, MainScene and EndScene, built in code as the engine's
// scene files would hold them, and the prefabs that Resources.LoadAll finds, with blank placeholder art.
using UnityEngine;

public static class BurningScenes
{
    /// <summary>
    /// Pairs each of the four SceneManager scene names with its builder method, then adds the
    /// prefabs through RegisterPrefabs.
    /// </summary>
    public static void Register()
    {
        Player.AddScene(SceneManager.OPEN_SCENE, BuildOpenScene);
        Player.AddScene(SceneManager.LOAD_SCENE, BuildLoadingScene);
        Player.AddScene(SceneManager.MAIN_SCENE, BuildMainScene);
        Player.AddScene(SceneManager.END_SCENE, BuildEndScene);
        RegisterPrefabs();
    }

    #region Scenes
    /// <summary>
    /// Menu sets up the camera and a root SceneManager; the rest hands the menu script its font and
    /// its textures by name.
    /// </summary>
    public static void BuildOpenScene()
    {
        OpenSceneUI ui = Menu<OpenSceneUI>();
        ui.MyFont = Art.Font;
        ui.OpenSceneBG = Art.Texture("OpenSceneBG");
        ui.OptionBG = Art.Texture("OptionBG");
        ui.Credits = Art.Texture("Credits");
        ui.ResetBG = Art.Texture("ResetBG");
        // Selected gets an explicit 32 by 32 size, the same as the call in AddUIManager.
        ui.SelectedTextureStandAlone = Art.Texture("Selected", 32, 32);
    }

    public static void BuildLoadingScene()
    {
        LoadingSceneUI ui = Menu<LoadingSceneUI>();
        ui.MyFont = Art.Font;
        ui.LoadingSceneBGPC = Art.Texture("LoadingSceneBG");
    }

    public static void BuildEndScene()
    {
        EndSceneUI ui = Menu<EndSceneUI>();
        ui.MyFont = Art.Font;
        ui.EndSceneBG = Art.Texture("EndSceneBG");
    }

    // A screen of menus: the camera, the scene manager and the screen's own script.
    private static T Menu<T>() where T : MonoBehaviour
    {
        // Menu screens keep the camera at the origin, unlike the main scene's camera at (3.6, 2).
        Art.Camera(0f, 0f, CameraManager.DEFAULT_SIZE);
        // Passing null leaves the SceneManager at the scene root. The main scene parents it under
        // GameManager instead.
        AddSceneManager(null);
        // The script's object is named after its type, for example OpenSceneUI. The component is
        // returned so the caller can fill in its fields.
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    public static void BuildMainScene()
    {
        // AddCameraManager hangs the sky and star sprites under this camera, and AddUIManager
        // hangs the black surround under it.
        GameObject camera = Art.Camera(3.6f, 2f, CameraManager.DEFAULT_SIZE);
        // FlammableManager receives all three holders below, and the parallax object is created
        // under Backgrounds.
        Transform blocks = new GameObject("Blocks").transform;
        Transform flammables = new GameObject("Flammables").transform;
        Transform backgrounds = new GameObject("Backgrounds").transform;
        // The Wall is a 1 by 4 sprite with a collider, centred at (-0.5, 2), left of the Match at
        // x 1.5. CameraManager is handed this object.
        GameObject wall = Art.Object("Wall", null, -0.5f, 2f);
        Art.Sprite(wall, Art.Sprite("Wall", 1f, 4f));
        Art.Box(wall);

        // All the managers are components on this one GameManager object. Child objects exist only
        // for the audio sources and the SceneManager.
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<ScoreManager>();
        manager.AddComponent<ScaleManager>();
        manager.AddComponent<TemperatureManager>();
        // Common, Uncommon and Rare get weights 60, 30 and 10, which sum to 100. Legendary, which
        // Trigger gives to the Heart prefabs, has no group in this list.
        manager.AddComponent<RarityManager>().RarityGroups = new List<RarityManager.RarityGroup>
        {
            new RarityManager.RarityGroup(RarityNames.Common) { Probability = 60f },
            new RarityManager.RarityGroup(RarityNames.Uncommon) { Probability = 30f },
            new RarityManager.RarityGroup(RarityNames.Rare) { Probability = 10f },
        };
        manager.AddComponent<ResourceManager>();
        manager.AddComponent<PauseMenuManager>();
        manager.AddComponent<ForeWallManager>();
        manager.AddComponent<TextManager>();
        FlammableManager flammableManager = manager.AddComponent<FlammableManager>();
        flammableManager.BlockHolder = blocks;
        flammableManager.FlammableHolder = flammables;
        flammableManager.BackgroundHolder = backgrounds;
        // The Sun is a 200 by 200 unit prefab from SpritePrefab, not an object placed in the
        // scene.
        manager.AddComponent<SpaceManager>().SunPrefab = SpritePrefab("Sun", 200f, 200f);
        manager.AddComponent<InputManager>();
        // AddCameraManager needs the camera and wall built at the top. AddSceneManager uses the
        // manager's transform as its parent.
        AddAudioManager(manager);
        AddCameraManager(manager, camera, wall);
        AddUIManager(manager, camera);
        AddSceneManager(manager.transform);
        AddParallax(backgrounds);

        // The fire the player starts with.
        GameObject match = Object.Instantiate(Flammable("Match", WorldScales.SCALE1, 0.3f, 0.6f, 5, 10f, RarityNames.Common)) as GameObject;
        // Object.Instantiate names the copy with a (Clone) suffix, so the name is set back. The
        // copy is then filed under Flammables at (1.5, 0.3).
        match.name = "Match";
        match.transform.parent = flammables;
        match.transform.position = new Vector3(1.5f, 0.3f, 0f);
        // The prefab from Flammable starts in FLAMMABLE; only this scene copy is set on fire.
        match.GetComponent<FlammableObjectControl>().CurrentState = FlammableStates.ONFIRE;
    }

    /// <summary>
    /// The SceneManager gets a white substitute transition texture. Its child Transition object
    /// draws the black texture through DrawTextureWithOpacity.
    /// </summary>
    private static void AddSceneManager(Transform parent)
    {
        GameObject go = Art.Object("SceneManager", parent, 0f, 0f);
        go.AddComponent<SceneManager>().SubstituteTransition = Art.Texture("White");
        Art.Object("Transition", go.transform, 0f, 0f).AddComponent<DrawTextureWithOpacity>().DrawTexture = Art.Texture("Black");
    }

    private static void AddAudioManager(GameObject manager)
    {
        AudioManager audio = manager.AddComponent<AudioManager>();
        // Music and effects play from two separate AudioSources, each on its own child of
        // GameManager and created with no clip.
        audio.MusicSource = Art.Source(Art.Object("Music", manager.transform, 0f, 0f), null, true, false);
        audio.EffectSource = Art.Source(Art.Object("Effects", manager.transform, 0f, 0f), null, false, false);
        audio.JumpClips = Art.Clips("Jump S1", "Jump S2", "Jump S3", "Jump S4");
        audio.EngulfClips = Art.Clips("Engulf S1", "Engulf S2", "Engulf S3", "Engulf S4");
        audio.ExplosionClips = Art.Clips("Explosion S1", "Explosion S2", "Explosion S3", "Explosion S4");
        audio.TempUpClips = Art.Clips("Temp Up 0", "Temp Up 1", "Temp Up 2", "Temp Up 3", "Temp Up 4", "Temp Up 5");
        // The two ObjectSoundName values that Mover and Water set as SpecialSound, in the order
        // Cat, then Negative_Objects.
        audio.ObjectClips = Art.Clips(ObjectSoundName.Cat.ToString(), ObjectSoundName.Negative_Objects.ToString());
        // One clip per BlockType, in the order Utility.GetEnumValues returns them, each loaded
        // under that value's name.
        audio.ZoneClips = Utility.GetEnumValues<BlockType>().Select(t => Art.Clip(t.ToString())).ToList();
    }

    private static void AddCameraManager(GameObject manager, GameObject camera, GameObject wall)
    {
        CameraManager cameraManager = manager.AddComponent<CameraManager>();
        cameraManager.Wall = wall;
        cameraManager.Backgrounds = new List<BackgroundModel>();
        // One sky per scale, in SCALES order, each 8 by 4.5 units and a child of the camera. Each
        // sky is named after the enum value, for example Sky SCALE1.
        foreach (WorldScales scale in SCALES)
        {
            GameObject sky = Art.Object("Sky " + scale, camera.transform, 0f, 0f);
            cameraManager.Backgrounds.Add(new BackgroundModel { Scale = scale, BackgroundSprite = Art.Sprite(sky, Art.Sprite("Sky " + scale, 8f, 4.5f)) });
        }
        // Space has a single Stars sprite, also a child of the camera, next to the two heights 20
        // and 80.
        GameObject stars = Art.Object("Stars", camera.transform, 0f, 0f);
        cameraManager.SpaceBackgrounds = new List<SpriteRenderer> { Art.Sprite(stars, Art.Sprite("Stars", 8f, 4.5f)) };
        cameraManager.SpaceHeights = new List<float> { 20f, 80f };
    }

    private static void AddUIManager(GameObject manager, GameObject camera)
    {
        UIManager ui = manager.AddComponent<UIManager>();
        ui.MyFont = Art.Font;
        ui.LeftButton = Art.Texture("LeftButton");
        ui.LeftButtonPressed = Art.Texture("LeftButtonPressed");
        ui.RightButton = Art.Texture("RightButton");
        ui.RightButtonPressed = Art.Texture("RightButtonPressed");
        ui.UpButton = Art.Texture("UpButton");
        ui.UpButtonPressed = Art.Texture("UpButtonPressed");
        // The UI textures are given pixel sizes: 170 by 20 for both thermometers and 150 by 16 for
        // each of the three temperature levels.
        ui.Thermometer = Art.Texture("Thermometer", 170, 20);
        ui.DrainingThermometer = Art.Texture("DrainingThermometer", 170, 20);
        ui.TempBulbs = new List<Texture> { Art.Texture("TempBulb0", 20, 20), Art.Texture("TempBulb1", 20, 20), Art.Texture("TempBulb2", 20, 20) };
        ui.TempLevels = new List<Texture> { Art.Texture("TempLevel0", 150, 16), Art.Texture("TempLevel1", 150, 16), Art.Texture("TempLevel2", 150, 16) };
        ui.PauseButton = Art.Texture("PauseButton", 80, 80);
        ui.PauseMenu = Art.Texture("PauseMenu", 400, 360);
        ui.SelectedTextureStandAlone = Art.Texture("Selected", 32, 32);
        // The vignette sits in the world at (1.5, 0.3), the Match's starting point, and is not a
        // child of the camera.
        GameObject vignette = Art.Object("Vignette", null, 1.5f, 0.3f);
        Art.Sprite(vignette, Art.Sprite("Vignette", 1f, 1f));
        vignette.AddComponent<SetRenderQueue>();
        ui.Vignette = vignette;
        // Unlike the vignette, the black surround is a child of the camera and gets
        // FollowCameraSize.
        GameObject surround = Art.Object("BlackSurround", camera.transform, 0f, 0f);
        ui.BlackSurround = Art.Sprite(surround, Art.Sprite("BlackSurround", 8f, 4.5f));
        surround.AddComponent<FollowCameraSize>();
    }

    private static void AddParallax(Transform backgrounds)
    {
        // The parallax object sits at y 2 under Backgrounds, and every environment shares the
        // single Hills prefab.
        ParallaxBackgroundControl parallax = Art.Object("Parallax", backgrounds, 0f, 2f).AddComponent<ParallaxBackgroundControl>();
        parallax.Prefabs = new List<GameObject> { SpritePrefab("Hills", 8f, 3f) };
        // SCALE1 outside the house scrolls at 50 percent and SCALE2 streets and town at 30
        // percent, both offset 1 unit down. SCALE3 and SCALE4 have no entry.
        parallax.Environments = new List<ParallaxBackgroundModel>
        {
            new ParallaxBackgroundModel { Scale = WorldScales.SCALE1, Type = new List<BlockType> { BlockType.OutsideHouse }, SpeedPercentX = 50f, OffsetY = -1f },
            new ParallaxBackgroundModel { Scale = WorldScales.SCALE2, Type = new List<BlockType> { BlockType.Streets, BlockType.Town }, SpeedPercentX = 30f, OffsetY = -1f },
        };
    }
    #endregion

    #region Prefabs
    public static readonly WorldScales[] SCALES = { WorldScales.SCALE1, WorldScales.SCALE2, WorldScales.SCALE3, WorldScales.SCALE4 };

    // For every environment: a ground block, Normal and Hero, and flammables; a trigger object among the
    // Hero flammables of each scale below SCALE4; water, and objects that move by themselves.
    public static void RegisterPrefabs()
    {
        // Only the block types that EnvironmentModel.IsScaleMatchType pairs with a scale get
        // prefabs at that scale.
        foreach (WorldScales scale in SCALES)
        {
            foreach (BlockType type in Utility.GetEnumValues<BlockType>().Where(t => EnvironmentModel.IsScaleMatchType(scale, t)))
            {
                // Paths are built from enum names. For SCALE1 and OutsideHouse, normal is
                // "SCALE1/" followed by NORMAL_DIR and "OutsideHouse". BLOCK_ROOT or
                // FLAMMABLE_ROOT goes in front.
                string normal = scale + "/" + FlammableManager.NORMAL_DIR + type;
                string hero = scale + "/" + FlammableManager.HERO_DIR + type;
                Player.AddResource(FlammableManager.BLOCK_ROOT + normal, Block(type + " Block", scale, type, false));
                Player.AddResource(FlammableManager.BLOCK_ROOT + hero, Block(type + " Hero Block", scale, type, true));
                // The normal flammable path gets three prefabs, Junk, Goods and Treasure, which
                // are Common, Uncommon and Rare respectively.
                Player.AddResource(FlammableManager.FLAMMABLE_ROOT + normal, Flammable(type + " Junk", scale, 0.6f, 0.6f, 10, 10f, RarityNames.Common));
                Player.AddResource(FlammableManager.FLAMMABLE_ROOT + normal, Flammable(type + " Goods", scale, 0.8f, 1f, 50, 40f, RarityNames.Uncommon));
                Player.AddResource(FlammableManager.FLAMMABLE_ROOT + normal, Tiered(type + " Treasure", scale));
                // SCALE4 is the last entry of SCALES and gets no Heart.
                if (scale != WorldScales.SCALE4)
                {
                    Player.AddResource(FlammableManager.FLAMMABLE_ROOT + hero, Trigger(type + " Heart", scale));
                }
            }
        }
        // The remaining prefabs are added for particular places only. They are the Attic block and
        // the table, lamp, balloon, cat, puddle and bucket at SCALE1, then the rocket in SCALE4
        // outer space.
        Player.AddResource(FlammableManager.BLOCK_ROOT + WorldScales.SCALE1 + "/" + FlammableManager.NORMAL_DIR + BlockType.InsideHouse, Attic());
        string house = FlammableManager.FLAMMABLE_ROOT + WorldScales.SCALE1 + "/" + FlammableManager.NORMAL_DIR;
        Player.AddResource(house + BlockType.InsideHouse, Table());
        Player.AddResource(house + BlockType.InsideHouse, Mover<HangingBehavior>("Ceiling Lamp"));
        Player.AddResource(house + BlockType.InsideHouse, Mover<KinematicBehavior>("Balloon"));
        Player.AddResource(house + BlockType.OutsideHouse, Mover<AdvancedWanderBehavior>("Cat"));
        Player.AddResource(house + BlockType.OutsideHouse, Water(NegativeObjectControl.Type.NegativeArea, "Puddle", 1.4f, 0.2f, 5));
        Player.AddResource(house + BlockType.OutsideHouse, Water(NegativeObjectControl.Type.NegativeObject, "Bucket", 0.4f, 0.4f, 500));
        string space = FlammableManager.FLAMMABLE_ROOT + WorldScales.SCALE4 + "/" + FlammableManager.NORMAL_DIR + BlockType.OuterSpace;
        Player.AddResource(space, Mover<RocketingBehavior>("Rocket", WorldScales.SCALE4));
    }

    /// <summary>
    /// A prefab with only a sprite of w by h units. It is used for the sun, hills, explosion and
    /// steam.
    /// </summary>
    public static GameObject SpritePrefab(string name, float w, float h)
    {
        GameObject go = Player.Prefab(name);
        Art.Sprite(go, Art.Sprite(name, w, h));
        return go;
    }

    // A block 7.11 x 4 units at its scale, standing on its ground; the slot spans it above the ground.
    public static GameObject Block(string name, WorldScales scale, BlockType type, bool isHero)
    {
        // Sizes grow with the scale's enum value. If s were 2, w would be 14.22 and h would be 8,
        // or 3 for OuterSpace, whose height is 1.5 per unit of scale.
        float s = (int)scale, w = 7.111111f * s, h = (type == BlockType.OuterSpace ? 1.5f : 4f) * s;
        GameObject go = Player.Prefab(name);
        Art.Sprite(go, Art.Sprite(type + " Wall", w, h, 0.5f, 0f));
        BlockControl block = go.AddComponent<BlockControl>();
        block.BlockWidth = w;
        block.BlockHeight = h;
        // LeftMost of -w/2 centres the block horizontally on its origin.
        block.LeftMost = -w / 2f;
        // Hero slots are 3.5 units per unit of scale wide. Normal slots are the block width less
        // 0.4 per unit of scale, for example 6.71 of 7.11 when s is 1.
        float slotWidth = isHero ? 3.5f * s : w - 0.4f * s;
        // The Rect is relative to the block origin: centred on x, starting at y 0, and 0.75 of the
        // block height tall. GenerateFlammables fills it from left to right.
        block.Slots = new List<FlammableSlotModel> { new FlammableSlotModel { Area = new Rect(-slotWidth / 2f, 0f, slotWidth, h * 0.75f) } };
        if (type != BlockType.OuterSpace)
        {
            // The ground is s units tall, centred s/2 below the origin, and has a collider.
            // OuterSpace blocks skip it.
            GameObject ground = Art.Object("Ground", go.transform, 0f, -s / 2f);
            Art.Sprite(ground, Art.Sprite(type + " Ground", w, s));
            Art.Box(ground);
        }
        if (type == BlockType.InsideHouse && !isHero)
        {
            // Only normal InsideHouse blocks, the Attic among them, get a ForeWall. It is a third
            // of the block wide and centred at (w/4, h/2).
            GameObject foreWall = Art.Object("ForeWall", go.transform, w / 4f, h / 2f);
            Art.Sprite(foreWall, Art.Sprite("ForeWall", w / 3f, h));
            foreWall.AddComponent<ForeWallControl>();
        }
        return go;
    }

    // Once the game runs and the house is warm: no balloons, and of what has tags, furniture only.
    public static GameObject Attic()
    {
        GameObject go = Block("Attic Block", WorldScales.SCALE1, BlockType.InsideHouse, false);
        BlockControl block = go.GetComponent<BlockControl>();
        // Only the REGULAR state at temperature 5 or above is admitted. MaxTemp keeps
        // int.MaxValue, so there is no upper limit.
        block.BlockCondition = new BlockConditionModel { States = new List<GameStates> { GameStates.REGULAR }, MinTemp = 5 };
        // BlockControl.IsAllowed compares these strings with each prefab's name.
        block.Slots[0].BannedFlammables = new ListOfStrings { Strings = new List<string> { "Balloon" } };
        // Table carries the furniturebuilding tag, so it matches this priority.
        block.Slots[0].PrioritizedTags = new List<TagModel> { new TagModel { Tag = ObjectTag.furniturebuilding } };
        return go;
    }

    // A flammable of w x h units before its scale, with its fire, and its black and burning looks.
    public static GameObject Flammable(string name, WorldScales scale, float w, float h, int price, float mass, RarityNames rarity)
    {
        GameObject go = Player.Prefab(name);
        go.tag = "Flammable";
        // The sizes are units before scaling. BlockControl.GetPlayScale multiplies the bounds by
        // the scale's enum value unless IsActualSize is set.
        Art.Sprite(go, Art.Sprite(name, w, h));
        Art.Box(go);
        go.AddComponent<Rigidbody2D>();
        // The Fire child's particle start size equals the unscaled width.
        Art.Object("Fire", go.transform, 0f, 0f).AddComponent<ParticleSystem>().startSize = w;
        go.AddComponent<FireParticleControl>();
        go.AddComponent<RarityControl>().Rarity = rarity;
        FlammableObjectControl control = go.AddComponent<FlammableObjectControl>();
        control.FlammableInfo = new FlammableModel { Name = name, Scale = scale, Price = price, Mass = mass, Fuel = FlammableManager.MAX_FUEL };
        control.NotFlammableSprite = Art.Sprite(name + " (black)", w, h);
        control.OnFireSprite = Art.Sprite(name + " (on fire)", w, h);
        // FLAMMABLE is the default. Tiered, Trigger and Water overwrite it.
        control.CurrentState = FlammableStates.FLAMMABLE;
        return go;
    }

    // A rare thing that burns only once the temperature reaches its tier.
    public static GameObject Tiered(string name, WorldScales scale)
    {
        GameObject go = Flammable(name, scale, 1f, 0.8f, 200, 60f, RarityNames.Rare);
        go.GetComponent<FlammableObjectControl>().TempThreshold = FlammabilityTier.TIER2;
        // This prefab starts NOTFLAMMABLE, with a TIER2 threshold set on it.
        go.GetComponent<FlammableObjectControl>().CurrentState = FlammableStates.NOTFLAMMABLE;
        return go;
    }

    // The object that takes the world to the next scale once the top temperature is reached.
    public static GameObject Trigger(string name, WorldScales scale)
    {
        GameObject go = Flammable(name, scale, 2.5f, 1.5f, 1000, 80f, RarityNames.Legendary);
        FlammableObjectControl control = go.GetComponent<FlammableObjectControl>();
        control.IsTriggerNextScale = true;
        control.CurrentState = FlammableStates.NOTFLAMMABLE;
        // This triples the MAX_FUEL that Flammable set, by changing the model in place.
        control.FlammableInfo.Fuel = 3 * FlammableManager.MAX_FUEL;
        control.explosionSprite = SpritePrefab("Explosion", 3f, 3f);
        return go;
    }

    // A table whose top is a baby part of it, with a slot on it for smaller things.
    public static GameObject Table()
    {
        GameObject go = Flammable("Table", WorldScales.SCALE1, 1.6f, 0.6f, 80, 50f, RarityNames.Uncommon);
        go.AddComponent<TagControl>().Tags = new List<ObjectTag> { ObjectTag.furniturebuilding };
        // The tabletop is a child 0.4 above the table's centre, with its own Flammable tag,
        // collider and three looks. FlammableBabyControl links it to the table's
        // FlammableObjectControl.
        GameObject top = Art.Object("Tabletop", go.transform, 0f, 0.4f);
        top.tag = "Flammable";
        Art.Sprite(top, Art.Sprite("Tabletop", 1.8f, 0.2f));
        Art.Box(top);
        FlammableBabyControl baby = top.AddComponent<FlammableBabyControl>();
        baby.FlammableParent = go.GetComponent<FlammableObjectControl>();
        baby.FlammableSprite = top.GetComponent<SpriteRenderer>().sprite;
        baby.NotFlammableSprite = Art.Sprite("Tabletop (black)", 1.8f, 0.2f);
        baby.OnFireSprite = Art.Sprite("Tabletop (on fire)", 1.8f, 0.2f);
        // The Slot child at y 0.5 has a hidden sprite and a 1.6 by 1 slot area. GenerateFlammables
        // finds it among the table's children and fills it while depth is below MAX_DEPTH.
        GameObject slot = Art.Object("Slot", go.transform, 0f, 0.5f);
        Art.Sprite(slot, Art.Sprite("Slot", 1.6f, 0.01f)).enabled = false;
        slot.AddComponent<SlotControl>().SlotInfo = new FlammableSlotModel { Area = new Rect(-0.8f, 0f, 1.6f, 1f) };
        return go;
    }

    public static GameObject Mover<T>(string name, WorldScales scale = WorldScales.SCALE1) where T : AutoBehavior
    {
        GameObject go = Flammable(name, scale, 0.5f, 0.5f, 120, 20f, RarityNames.Common);
        // Hanging movers also get a HingeJoint2D and the hanging tag before the behavior is added.
        if (typeof(T) == typeof(HangingBehavior))
        {
            go.AddComponent<HingeJoint2D>();
            go.AddComponent<TagControl>().Tags = new List<ObjectTag> { ObjectTag.hanging };
        }
        go.AddComponent<T>();
        FlammableObjectControl control = go.GetComponent<FlammableObjectControl>();
        control.IsStartAsleep = false;
        // HasSpecialSound is true only for the prefab named Cat. SpecialSound is set to Cat for
        // every mover.
        control.HasSpecialSound = name == "Cat";
        control.SpecialSound = ObjectSoundName.Cat;
        return go;
    }

    // Water: a house object that never burns and goes when the world outgrows it.
    public static GameObject Water(NegativeObjectControl.Type kind, string name, float w, float h, int drain)
    {
        // Water is built as a flammable to share its sprite, collider and body. It then gets price
        // and mass 0, the Water tag in place of Flammable, a kinematic body and
        // NOTFLAMMABLE_KINEMATIC.
        GameObject go = Flammable(name, WorldScales.SCALE1, w, h, 0, 0f, RarityNames.Common);
        go.tag = "Water";
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        FlammableObjectControl control = go.GetComponent<FlammableObjectControl>();
        control.CurrentState = FlammableStates.NOTFLAMMABLE_KINEMATIC;
        control.HasSpecialSound = true;
        control.SpecialSound = ObjectSoundName.Negative_Objects;
        NegativeObjectControl water = go.AddComponent<NegativeObjectControl>();
        water.NegativeType = kind;
        // The Puddle passes a NegativeArea with DecreaseSpeed 5, and the Bucket passes a
        // NegativeObject with 500.
        water.DecreaseSpeed = drain;
        water.DouseParticle = SpritePrefab("Steam", 0.3f, 0.3f);
        go.AddComponent<TextControl>().Type = SpecialObjectTextType.DeathByWater;
        return go;
    }
    #endregion
}
