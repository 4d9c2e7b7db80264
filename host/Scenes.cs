using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Builds in code each scene that the scripts name, with the real components and their inspector
/// values. Unity would load these from scene files.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program.Main passes this name to Player.Run as the scene to load first.
    /// </summary>
    public const string First = "LoadingScene";

    public static void Register()
    {
        SceneManager.RegisterScene(First, BuildLoading);
        SceneManager.RegisterScene("Menu", BuildMenu);
        SceneManager.RegisterScene("LevelSelect", BuildLevelSelect);
        SceneManager.RegisterScene("Level", BuildLevel);
        SceneManager.RegisterScene("Credits", BuildCredits);
        // "EndingScene" is built by the same builder as "Credits", so both names give the same
        // scene.
        SceneManager.RegisterScene("EndingScene", BuildCredits);
        SceneManager.RegisterScene("LevelEditor", BuildLevelEditor);
        // The lambda reads HUD.hudMode each time the player loop calls it, so the status always
        // shows the current mode.
        Player.status = () => "hud: " + HUD.hudMode;
    }

    /// <summary>
    /// The loading scene holds no managers: they start with the Menu, which then fades in with
    /// its music.
    /// </summary>
    static void BuildLoading()
    {
        MainCamera();
        LoadingScene loading = new GameObject("LoadingScene").AddComponent<LoadingScene>();
        string[] names = { "fox", "buffalo", "duck" };
        loading.animals = new Transform[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Each animal starts hidden at (-1.5, -1) with the clips Move and Done. Their
            // transforms go into animals in the order fox, buffalo, duck.
            GameObject animal = SpriteObject(names[i], names[i], null);
            animal.transform.position = new Vector3(-1.5f, -1f, 0);
            Animated(animal, "Move", "Done");
            animal.SetActive(false);
            loading.animals[i] = animal.transform;
        }
        loading.portalAnimator = Animated(SpriteObject("Portal", "portal", null), "portalClosing");
    }

    static void BuildMenu()
    {
        Common().AddComponent<CameraSizer>();
        UI<ButtonsCanvas_Menu, HUD_Menu>();
    }

    static void BuildLevelSelect()
    {
        GameObject camera = Common();
        // The number of level text assets under Resources "Levels" sets how many level buttons
        // there are. The loop below adds one more button for the ending.
        int levels = Resources.LoadAll<TextAsset>("Levels").Length;

        LevelsLoader loader = new GameObject("LevelsLoader").AddComponent<LevelsLoader>();
        loader.numberSprites_Locked = Digits("locked");
        loader.numberSprites_Open = Digits("open");
        loader.numberSprites_Cleared = Digits("cleared");

        // The buttons wind right, up, right, down, so the arrow keys lead from each to the next.
        for (int i = 0; i <= levels; i++)
        {
            bool ending = i == levels;
            GameObject button = SpriteObject(ending ? "EndingButton" : "LevelButton_" + (i + 1), "levelButton", null);
            // Integer division sets the layout. For i = 0, 1, 2, 3, 4 the positions are (0,0),
            // (2,0), (2,2), (4,2), (4,0), so the path steps right, up, right, down, and then
            // repeats.
            button.transform.position = new Vector3((i + 1) / 2 * 2, i / 2 % 2 * 2, 0);
            LevelButton levelButton = button.AddComponent<LevelButton>();
            // Level buttons carry their zero-based index, while the ending button carries 1000.
            levelButton.levelNumber = ending ? 1000 : i;
            // Each level requires the one before it. Level 0 and the ending button require none.
            levelButton.levelsRequired = i == 0 || ending ? new int[0] : new[] { i - 1 };
            levelButton.animalDirections = new AnimalDirection[0];
            Animated(button, "Locked", "Unlocked", "Clear", "Locked_Unlocked", "Unlocked_Clear", "UnlockedEnter", "ClearEnter");
            if (!ending)
            {
                // Only level buttons get these two children, and they have no sprite.
                SpriteObject("Ones", null, button.transform);
                SpriteObject("Tens", null, button.transform);
            }
        }

        CameraMovement movement = camera.AddComponent<CameraMovement>();
        movement.maxSpeed = 20;
        movement.minSpeed = 1;
        movement.acceleration = 5;
        movement.deceleration = 4;
        movement.snapDistance = 0.05f;
        movement.edge_x_left = 0;
        // This right edge equals the x of the last button, at index levels. For example, with 4
        // levels the ending button sits at x = 5 / 2 * 2 = 4, and the edge is also 4.
        movement.edge_x_right = (levels + 1) / 2 * 2;
        camera.AddComponent<CameraSizer>();

        new GameObject("Cursor").AddComponent<Cursor>().cursorPrefab = Resources.Load<GameObject>("Prefabs/UI/Cursor");
        GameObject ui = UI<ButtonsCanvas_Map, HUDHandler_Map>();
        ui.AddComponent<PauseCanvas_Map>();
        new GameObject("BuyGame").AddComponent<BuyGame_UI>();
    }

    static void BuildLevel()
    {
        Common();
        new GameObject("GameController").AddComponent<GameController>();
        Images();
        GameObject ui = UI<ButtonsCanvas_Level, HUD_Level>();
        ui.AddComponent<PauseCanvas_Level>();
    }

    static void BuildCredits()
    {
        Common();
        CreditsLoader credits = new GameObject("CreditsLoader").AddComponent<CreditsLoader>();
        credits.desktop = CreditsLayout("desktop");
        credits.mobile_portrait = CreditsLayout("mobile_portrait");
        credits.mobile_landscape = CreditsLayout("mobile_landscape");
        credits.iphoneX_portrait = CreditsLayout("iphoneX_portrait");
    }

    static void BuildLevelEditor()
    {
        Common();
        Images();
        new GameObject("BuildController").AddComponent<BuildController>();
        UIController ui = new GameObject("UIController").AddComponent<UIController>();
        ui.uiButtonObject = Resources.Load<GameObject>("Prefabs/Editor/UIButton");
        ui.Canvas_Buttons = Resources.Load<GameObject>("Prefabs/Editor/ButtonCanvas");
    }

    /// <summary>
    /// What every scene but the loading one holds: the managers, the main camera and an
    /// EventSystem. Returns the camera.
    /// </summary>
    static GameObject Common()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<DeviceChange>();
        // NavigationController gets its fade canvas prefab from Resources here.
        managers.AddComponent<NavigationController>().fadeOutCanvasPrefab = Resources.Load<GameObject>("Prefabs/UI/FadeCanvas");
        managers.AddComponent<FieldsData>();
        managers.AddComponent<Localization>();
        SoundController sound = managers.AddComponent<SoundController>();
        // The music and effect clips are built here by name, not loaded, and handed to
        // SoundController.
        sound.menuMusic = new AudioClip("menuMusic", 120);
        sound.levelMusic = new AudioClip("levelMusic", 120);
        sound.buttonClear = new AudioClip("buttonClear", 1);
        sound.buttonUnlock = new AudioClip("buttonUnlock", 1);
        managers.AddComponent<InputController>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The camera is made last and returned, so callers such as BuildMenu and BuildLevelSelect
        // can add components to it.
        return MainCamera();
    }

    static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        // The "MainCamera" tag is what lets Camera.main find this camera. At z = -10 it sits in
        // front of sprites placed at small z values.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        Camera cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 5;
        return camera;
    }

    /// <summary>
    /// One "UI" object holds the scene's button component, a SettingsMenu and the scene's HUD
    /// component, added in that order.
    /// </summary>
    static GameObject UI<TButtons, THud>() where TButtons : Component where THud : Component
    {
        GameObject ui = new GameObject("UI");
        ui.AddComponent<TButtons>();
        ui.AddComponent<SettingsMenu>();
        ui.AddComponent<THud>();
        return ui;
    }

    static void Images()
    {
        ImagesHandler images = new GameObject("ImagesHandler").AddComponent<ImagesHandler>();
        // One sprite is made per enum name, in declaration order, so ImagesHandler can index by
        // the enum's integer value. CharacterType runs 0 to 3, so the sprite at index 1 is "fox".
        images.tileSprites = System.Array.ConvertAll(System.Enum.GetNames(typeof(TileType)), n => new Sprite(n));
        images.characterSprites = System.Array.ConvertAll(System.Enum.GetNames(typeof(Character.CharacterType)), n => new Sprite(n));
    }

    static Sprite[] Digits(string state)
    {
        // Sprite i is named state_i, so a digit can be used directly as an index.
        Sprite[] digits = new Sprite[10];
        for (int i = 0; i < 10; i++)
            digits[i] = new Sprite(state + "_" + i);
        return digits;
    }

    static GameObject CreditsLayout(string layoutName)
    {
        GameObject layout = new GameObject(layoutName);
        GameObject texts = new GameObject("TextCanvas_credits");
        texts.transform.SetParent(layout.transform);
        foreach (string title in new[] { "Programming", "Game Design", "Art" })
        {
            GameObject text = new GameObject(title);
            text.transform.SetParent(texts.transform);
            text.AddComponent<TextMeshProUGUI>();
        }
        SpriteObject("foxMain", "fox", layout.transform);
        SpriteObject("BuffaloMain", "buffalo", layout.transform);
        SpriteObject("DuckMain", "duck", layout.transform);
        return layout;
    }

    static GameObject SpriteObject(string objectName, string spriteName, Transform parent)
    {
        GameObject obj = new GameObject(objectName);
        obj.transform.SetParent(parent);
        // A null spriteName leaves the renderer without a sprite, as with the Ones and Tens
        // children.
        obj.AddComponent<SpriteRenderer>().sprite = spriteName == null ? null : new Sprite(spriteName);
        return obj;
    }

    static Animator Animated(GameObject obj, params string[] states)
    {
        Animator animator = obj.AddComponent<Animator>();
        foreach (string state in states)
            animator.clips.Add(new AnimationClip(state, 0.5f));
        return animator;
    }
}
