/*
 * Builds the game's two scenes in code and drives them. start registers one builder per scene name
 * with Engine and then loads the title scene. The registration has to come first because the
 * engine looks the builder up by name, and the scene is built at once because no frame is running.
 * The builders only create objects and fill the scripts' fields. AddComponent runs Awake on active
 * objects straight away, so Awake sees fields not yet assigned, while Start waits for the next
 * frame and sees them wired. play then feeds Engine.Frame a fixed step with the held keys and
 * mouse deltas.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: the TitleScreen and farm scenes and the plot prefab, built in code and wired
/// as the editor had them. Art is blank placeholders: named sprites, textures and clips.
/// </summary>
public static class Scenes
{
    public const float Step = 0.02f;

    public static void start()
    {
        Engine.Register("TitleScreen", buildTitleScreen);
        Engine.Register("farm", buildFarm);
        UnityEngine.SceneManagement.SceneManager.LoadScene("TitleScreen");
    }

    /// <summary>
    /// Runs frames of a fixed step for that many seconds with these keys held.
    /// </summary>
    public static void play(float seconds, float mouseX, float mouseY, params string[] keys)
    {
        // seconds / Step is rounded half to even: 1.5 s gives 75 frames, while 0.01 s gives 0.5,
        // which rounds to 0, so no frame runs; zero or negative durations run none.
        for (int i = (int)System.Math.Round(seconds / Step); i > 0; i--)
        {
            // With the same key set every frame, GetKeyDown is true only in a line's first frame,
            // and a key held over two lines in a row gives no new press.
            Engine.Frame(Step, keys, mouseX, mouseY);
        }
    }

    private static void buildTitleScreen()
    {
        GameObject title = create("title", null, Vector3.zero);
        AudioSource music = title.AddComponent<AudioSource>();
        music.clip = clip("title_music", 60);
        music.loop = true;
        music.volume = 1;
        // Playing at build time puts title_music in Engine.played, so the first report lists it;
        // loop keeps isPlaying true past the clip's 60 s.
        music.Play();
        LoadLevel loadLevel = title.AddComponent<LoadLevel>();
        loadLevel.fader1 = create("fader1", null, new Vector3(0, 0, -1));
        loadLevel.fader1.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "black" };
        loadLevel.fader2 = create("fader2", null, new Vector3(0, 0, -2));
        loadLevel.fader2.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "black" };
    }

    private static void buildFarm()
    {
        Audio audio = create("audio", null, Vector3.zero).AddComponent<Audio>();
        // Each clip lasts its given seconds, which is how long a non-looping source playing it
        // reports isPlaying.
        audio.click_simple = clip("click_simple", 0.2f);
        audio.plant = clip("plant", 0.5f);
        audio.pop = clip("pop", 0.3f);
        audio.walk_grass = clip("walk_grass", 0.4f);
        audio.bite = clip("bite", 0.5f);
        audio.cash = clip("cash", 0.8f);

        MapData mapData = create("map", null, Vector3.zero).AddComponent<MapData>();
        mapData.m_fieldPrefab = buildField();

        GameObject house = create("house", null, Vector3.zero);
        house.AddComponent<Renderer>();
        house.AddComponent<EnableCastShadow>();

        GameObject player = create("player", null, new Vector3(0, 0, -4));
        Player walker = player.AddComponent<Player>();
        walker.m_animator = player.AddComponent<Animator>();
        walker.m_audio = player.AddComponent<AudioSource>();
        walker.m_audio.clip = audio.walk_grass;

        CameraRig rig = create("camera rig", null, new Vector3(0, 1, -4)).AddComponent<CameraRig>();
        rig.m_yTransform = create("pitch", rig.transform, Vector3.zero).transform;
        rig.m_yTransform.localRotation = Quaternion.Euler(30, 0, 0);
        rig.m_camera = create("camera", rig.m_yTransform, new Vector3(0, 0, -10)).transform;
        // LookAt must follow the pitch's 30° tilt. The camera's local (0, 0, -10), turned by that
        // tilt, is (0, 5, -8.66), and adding the rig's (0, 1, -4) puts the camera at (0, 6,
        // -12.66), aimed down at the player at (0, 0, -4). Tilting the pitch afterwards would turn
        // the camera with it and spoil the aim.
        rig.m_camera.LookAt(player.transform);
        rig.m_lookAt = player.transform;
        rig.m_follow = player.transform;
        rig.m_minHeight = 2;
        rig.m_maxHeight = 10;
        walker.m_cameraRig = rig;
        walker.m_camera = rig.m_camera;

        GameObject cursor = create("cursor", null, new Vector3(0, 10, 0));
        SourisBehaviour mouse = cursor.AddComponent<SourisBehaviour>();
        mouse.m_orientation = create("orientation", cursor.transform, Vector3.zero).transform;

        GameObject letter = create("letter", null, Vector3.zero);
        Main main = create("main", null, Vector3.zero).AddComponent<Main>();
        // One ShowHideButton fills both fields; its GameObject is the inner icon object, not the
        // "interact button" parent.
        main.m_showHideInteractButton = button("interact", null, Vector3.zero);
        main.m_interactButton = main.m_showHideInteractButton.gameObject;
        main.m_cropHint = button("wanted", null, Vector3.zero);
        main.m_wantedImage = main.m_cropHint.m_image;
        main.m_wantedSprites = new Sprite[] { new Sprite { name = "turnip" }, new Sprite { name = "carrot" }, new Sprite { name = "strawberry" } };
        main.m_harvestButton = button("harvest", null, Vector3.zero);
        // Carry, drop and send hang 2.5 above the player, with drop one unit left and send one
        // right, and they follow the player as its children.
        main.m_carryButton = button("carry", player.transform, new Vector3(0, 2.5f, 0));
        main.m_dropButton = button("drop", player.transform, new Vector3(-1, 2.5f, 0));
        main.m_send = button("send", player.transform, new Vector3(1, 2.5f, 0));
        main.m_camera = rig.m_camera.gameObject;
        main.m_player = walker;
        main.m_letter = letter;
        main.m_letterText = letter.AddComponent<Text>();
        main.m_mouse = mouse;
        main.m_audio = audio;
        main.m_letterBox = create("letter box", null, new Vector3(3, 0, 3)).AddComponent<Animation>();
        // An Animation's start time stays minus infinity until Play, so the letter box reports not
        // playing.
        main.m_letterBox.clip = new AnimationClip { name = "letter_box", length = 1 };
    }

    // The plot prefab, an asset kept out of play: MapData's clones take its inactive state.
    private static GameObject buildField()
    {
        GameObject prefab = create("field", null, Vector3.zero);
        // Deactivating before adding components keeps Awake from running on the prefab, since
        // AddComponent wakes only active objects; frames and FindObjectsOfType skip the prefab
        // too.
        prefab.SetActive(false);
        Field field = prefab.AddComponent<Field>();
        field.m_renderer = prefab.AddComponent<Renderer>();
        field.m_plantable = new Texture { name = "plantable" };
        field.m_notPlantable = new Texture { name = "not_plantable" };
        field.m_renderer.material.mainTexture = field.m_plantable;
        field.m_renderer.material.SetColor("_Color", new Color(0, 0, 0, 0));
        field.m_emission = new Texture[] { new Texture { name = "turnip_emission" }, new Texture { name = "carrot_emission" }, new Texture { name = "strawberry_emission" } };
        field.m_turnip = sprites("turnip", 4);
        field.m_turnipRotting = sprites("turnip_rotting", 3);
        field.m_carrot = sprites("carrot", 4);
        field.m_carrotRotting = sprites("carrot_rotting", 3);
        field.m_strawberry = sprites("strawberry", 4);
        field.m_strawberryRotting = sprites("strawberry_rotting", 3);
        field.m_basket = sprites("basket", 4);
        // Parts under the prefab are cloned with each plot, and Instantiate points each clone's
        // fields at the clone's own copies.
        field.m_basketButton = button("basket", prefab.transform, new Vector3(0, 2, 0));
        field.m_crops = new GrowingThing[3];
        for (int i = 0; i < field.m_crops.Length; i++)
        {
            GameObject crop = create("crop", prefab.transform, new Vector3(2 * i - 2, 0.5f, 0));
            crop.SetActive(false);
            field.m_crops[i] = crop.AddComponent<GrowingThing>();
            field.m_crops[i].m_renderer = crop.AddComponent<SpriteRenderer>();
        }
        return prefab;
    }

    private static GameObject create(string name, Transform parent, Vector3 localPosition)
    {
        GameObject gameObject = new GameObject(name);
        // The parent is set first because the parent setter keeps the world position; setting
        // localPosition before it would leave the object placed from the world origin rather than
        // from the parent.
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    // A hidden button: its Image under a parent object that Main and Field move and turn.
    private static ShowHideButton button(string name, Transform parent, Vector3 localPosition)
    {
        // Two objects are made: "<name> button" placed under parent, and under it at zero the icon
        // named name, which holds the ShowHideButton and Image.
        GameObject icon = create(name, create(name + " button", parent, localPosition).transform, Vector3.zero);
        ShowHideButton button = icon.AddComponent<ShowHideButton>();
        button.m_image = icon.AddComponent<Image>();
        button.m_image.sprite = new Sprite { name = name };
        button.m_image.color = new Color(1, 1, 1, 0);
        return button;
    }

    private static Sprite[] sprites(string name, int count)
    {
        Sprite[] frames = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            frames[i] = new Sprite { name = name + "_" + i };
        }
        return frames;
    }

    /// <summary>
    /// Mono at 44100 Hz, with samples truncated from seconds × 44100: 60 s gives 2,646,000 samples,
    /// so the length is exactly 60.
    /// </summary>
    private static AudioClip clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
}
