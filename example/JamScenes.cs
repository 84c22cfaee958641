// The jam game's build: its title (0), level (1) and end (2) scenes, built in code as the engine's
// scene files would hold them, with blank placeholder art.
using UnityEngine;

public static class JamScenes
{
    /// <summary>
    /// BuildLevel loads these into AudioManagerControl.AudioClips in this order, so Calender 2 is
    /// entry 0 and Light Fixture Song is entry 4.
    /// </summary>
    public static readonly string[] SOUNDS = { "Calender 2", "Engulf Short", "Lighting Fixture", "8-Bit Flame", "Light Fixture Song" };

    public static void Register()
    {
        Player.AddScene("Title", BuildTitle);
        Player.AddScene("Level", BuildLevel);
        Player.AddScene("End", BuildEnd);
    }

    public static void BuildTitle()
    {
        Art.Camera(0f, 0f, 5f);
        GameObject setting = new GameObject("GeneralSetting");
        GeneralSettingControl general = setting.AddComponent<GeneralSettingControl>();
        // Both sources go on the GeneralSetting object: arrow select for GeneralSettingControl and
        // the looping title music for OpenSceneControl.
        general.Audio = Art.Source(setting, Art.Clip("Arrow Select"), false, false);
        OpenSceneControl open = new GameObject("OpenScene").AddComponent<OpenSceneControl>();
        open.StartPic = Art.Texture("Title");
        open.Black = Art.Texture("Black");
        open.audioSource = Art.Source(setting, Art.Clip("Title Music"), true, true);
    }

    public static void BuildLevel()
    {
        // Each of these objects is tagged with its own name. LightPlayer alone has no tag and is
        // handed to LightControl directly.
        GameObject score = new GameObject("ScoreSystem");
        score.tag = "ScoreSystem";
        score.AddComponent<ScoreSystemControl>();
        GameObject audio = new GameObject("AudioManager");
        audio.tag = "AudioManager";
        audio.AddComponent<AudioManagerControl>().AudioClips = SOUNDS.Select(Art.Clip).ToArray();
        Art.Source(audio, null, false, false);
        GameObject bgm = new GameObject("BGMPlayer");
        bgm.tag = "BGMPlayer";
        Art.Source(bgm, Art.Clip("Level Music"), true, true);
        GameObject calenderSound = new GameObject("CalenderSoundPlayer");
        calenderSound.tag = "CalenderSoundPlayer";
        Art.Source(calenderSound, null, false, false);
        GameObject lightPlayer = new GameObject("LightPlayer");
        Art.Source(lightPlayer, null, false, false);

        // Floor and ceiling are 46 wide and centred on x 17, so they span x -6 to 40. The 1-unit
        // floor is centred at y -0.5 and the ceiling at y 8.5.
        Solid("Floor", 17f, -0.5f, 46f, 1f, "Floor");
        Solid("Ceiling", 17f, 8.5f, 46f, 1f, "Ceiling");

        // The box is type 0, 2.22 by 1.91 units at x 0, with 5 lives and 5 fires.
        CharactorControl box = Charactor("Box", 0, 0f, 2.22f, 1.91f, 5, 5);
        box.tag = "Flammable";
        box.IsEnabled = true;
        box.Corners = new CornerControl[4];
        for (int i = 0; i < 4; i++)
        {
            // Even i goes left and i below 2 goes to the bottom: 0 is bottom-left, 1 bottom-right,
            // 2 top-left and 3 top-right, at half width 1.11 and half height 0.955.
            GameObject corner = Art.Object("Corner" + i, box.transform, i % 2 == 0 ? -1.11f : 1.11f, i < 2 ? -0.955f : 0.955f);
            Art.Box(corner, true).size = new Vector2(0.2f, 0.2f);
            box.Corners[i] = corner.AddComponent<CornerControl>();
        }
        CharactorControl calender = Charactor("Calender", 1, 6f, 1.5f, 2f, 3, 3);
        calender.tag = "Flammable";

        ConvertObstacleControl[] obstacles = new ConvertObstacleControl[3];
        for (int i = 0; i < obstacles.Length; i++)
        {
            // The obstacles stand at x 10, 14 and 18 with no fires. They show their black sprite
            // from the start and hold a white one for ConvertObstacleControl.
            CharactorControl obstacle = Charactor("Obstacle" + i, 0, 10f + 4f * i, 1.5f, 1.5f, 5, 0);
            obstacle.tag = "Obstacle";
            obstacle.GetComponent<SpriteRenderer>().sprite = obstacle.BlackSprite;
            obstacles[i] = obstacle.gameObject.AddComponent<ConvertObstacleControl>();
            obstacles[i].WhiteSprite = Art.Sprite("White Obstacle", 1.5f, 1.5f);
        }

        GameObject fade = new GameObject("Fade");
        fade.AddComponent<FadeControl>().White = Art.Texture("White");
        // The lamp hangs at (6, 7.5), straight above the Calender at x 6.
        GameObject lamp = Art.Object("Light", null, 6f, 7.5f);
        Art.Sprite(lamp, Art.Sprite("Light", 1f, 1f));
        Art.Box(lamp, true);
        Art.Source(lamp, null, false, false);
        LightControl light = lamp.AddComponent<LightControl>();
        light.BGMPlayer = bgm;
        light.LightPlayer = lightPlayer;
        light.fadeControl = fade.GetComponent<FadeControl>();
        light.ConvertObstacles = obstacles;

        // The camera follows the box, with x clamped between 0 and 34.
        CameraFollow follow = Art.Camera(0f, 3f, 5f).AddComponent<CameraFollow>();
        follow.FocusPoint = box.transform;
        follow.minX = 0f;
        follow.maxX = 34f;
    }

    public static void BuildEnd()
    {
        Art.Camera(0f, 0f, 5f);
        EndSceneControl end = new GameObject("EndScene").AddComponent<EndSceneControl>();
        end.StartPic = Art.Texture("End");
        end.Black = Art.Texture("Black");
        end.MyFont = Art.Font;
    }

    private static void Solid(string name, float x, float y, float w, float h, string tag)
    {
        GameObject go = Art.Object(name, null, x, y);
        go.tag = tag;
        Art.Sprite(go, Art.Sprite(name, w, h));
        Art.Box(go);
    }

    // A character standing on the floor, with a fire per life.
    private static CharactorControl Charactor(string name, int type, float x, float w, float h, int life, int fires)
    {
        // Centring at y h/2 puts the character's bottom at y 0, the floor's top. fixedAngle keeps
        // the body from rotating.
        GameObject go = Art.Object(name, null, x, h / 2f);
        Art.Sprite(go, Art.Sprite(name, w, h));
        Art.Box(go);
        go.AddComponent<Rigidbody2D>().fixedAngle = true;
        CharactorControl c = go.AddComponent<CharactorControl>();
        c.Type = type;
        c.Life = life;
        c.Width = w;
        c.Height = h;
        c.BlackSprite = Art.Sprite("Black " + name, w, h);
        // There are no corners by default; only the box replaces this array.
        c.Corners = new CornerControl[0];
        c.Fires = new GameObject[fires];
        for (int i = 0; i < c.Fires.Length; i++)
        {
            // The fires are spread evenly 0.2 above the top and start inactive. For the box, w
            // 2.22 and 5 fires give x -0.888, -0.444, 0, 0.444 and 0.888.
            c.Fires[i] = Art.Object("Fire" + i, go.transform, -w / 2f + w * (i + 0.5f) / c.Fires.Length, h / 2f + 0.2f);
            c.Fires[i].AddComponent<ParticleSystem>();
            Art.Sprite(c.Fires[i], Art.Sprite("Fire", 0.3f, 0.4f));
            c.Fires[i].SetActive(false);
        }
        return c;
    }
}
