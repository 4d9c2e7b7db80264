/*
 * Starts scenes through the Play harness, optionally as a phone, and checks what the player sees
 * and hears: the screen lines, the black transition panel under NavigationController, the active
 * music channel, screen size and orientation. The helpers find objects by name and read the focus
 * arrow of a menu button. Scene changes are checked midway too, by sampling the panel, the music
 * volume and whether input is on.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 1-5, 12 and 13: loading, the menu, its settings, the credits, scene changes and small parts.
public class MenuTests
{
    internal static readonly string[] Phone = { "--platform", "Android", "--screen", "1080x1920" };
    internal static string Scene => SceneManager.GetActiveScene().name;
    // An active object by name.
    internal static GameObject Obj(string name) => Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
    /// <summary>
    /// The first Image under NavigationController, inactive ones included; tests read its active
    /// state, its material's _Fade and its RectTransform offsets during scene changes.
    /// </summary>
    internal static Image Black => NavigationController.instance.GetComponentInChildren<Image>(true);
    internal static AudioSource Music => SoundController.instance.activeMusicChannel;
    /// <summary>
    /// True when the button's Text/Arrow child is active itself, whatever its parents.
    /// </summary>
    static bool Arrow(string button) => Obj(button).transform.Find("Text/Arrow").gameObject.activeSelf;

    internal static void OpenSettings()
    {
        // Switches the menu HUD to Settings directly, without a click, and gives it 0.1 s.
        Play.Find<HUD_Menu>().SetHUDMode(HUD.HUDMode.Settings);
        Play.Do("wait 0.1");
    }

    [Fact]
    public void Job1_LoadingShowsAnAnimalCrossingThenTheMenuFadesInWithMusic()
    {
        Play.Start("LoadingScene");
        string[] animals = { "fox", "buffalo", "duck" };
        string s = Play.Do("screen");
        // Assert.Single: exactly one of the three animals is shown at (-1.5, -1) in its Move
        // state; a second later that one is at (1.5, -1) and Done.
        Assert.Single(animals, a => s.Contains("sprite: " + a + " at (-1.5, -1)") && s.Contains("animator: " + a + " = Move"));
        s = Play.Do("wait 1", "screen");
        Assert.Contains("scene: LoadingScene", s);
        Assert.Single(animals, a => s.Contains("sprite: " + a + " at (1.5, -1)") && s.Contains("animator: " + a + " = Done"));
        Play.Do("wait 1");
        Assert.Equal("Menu", Scene);
        // Right after the switch to Menu the black panel is mid-fade; half a second later it is
        // gone and the music plays at full volume.
        Assert.True(Black.gameObject.activeInHierarchy);
        Assert.InRange(Black.material.GetFloat("_Fade"), 0.01f, 0.99f);
        s = Play.Do("wait 0.5", "screen");
        Assert.False(Black.gameObject.activeInHierarchy);
        Assert.Contains("audio: Music = menuMusic playing volume 1", s);
        Assert.Contains("> button: Play", s);
    }

    // An animal with no Animator, or an empty slot, must not stop the menu from loading.
    [Fact]
    public void LoadingGoesOnWithAnAnimalWithoutAnimatorOrAnEmptySlot()
    {
        foreach (bool empty in new[] { false, true })
        {
            Play.Start("LevelEditor");
            LoadingScene loading = new GameObject("Loading").AddComponent<LoadingScene>();
            // Run twice, once with a plain Transform that has no Animator and once with a null
            // slot; either way the Menu loads within three seconds.
            loading.animals = new[] { empty ? null : new GameObject("Plain").transform };
            Play.Do("wait 3");
            Assert.Equal("Menu", Scene);
        }
    }

    [Fact]
    public void Job2_MenuButtonsLeadOnAndTheFocusedOneShowsItsArrow()
    {
        Play.Start("Menu");
        Assert.True(Arrow("Play"));
        Play.Do("key DownArrow");
        Assert.True(Arrow("Settings"));
        Assert.False(Arrow("Play"));
        // Return on the focused Settings button opens the settings HUD.
        Assert.Contains("hud: Settings", Play.Do("key Return", "wait 0.1", "screen"));
        Assert.Contains("> button: Play", Play.Do("click Back", "wait 0.1", "screen"));
        Play.Do("select Credits");
        Assert.True(Arrow("Credits"));
        Assert.False(Arrow("Play"));
        Assert.Contains("open url: https://studio.example/", Play.Do("click Buy Game"));
        Play.Do("click Quit");
        Assert.True(Player.quit);
        Play.Restart("Menu");
        Play.Do("click Play", "wait 2");
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void Job3_DesktopSettingsChangeScreenAndSoundAndShowInstructions()
    {
        Play.Start("Menu");
        string s = Play.Do("click Settings", "wait 0.1", "screen");
        // A 1920x1080 screen offers 640x480, 1152x864 and 1280x720 too, and two rates of 1024x768 and 1920x1080.
        Assert.Contains("dropdown: Resolution_Dropdown [800 X 600 | 1024 X 768 | 1280 X 800 | 1280 X 1024 | 1366 X 768 | 1440 X 900 | 1600 X 900 | 1680 X 1050 | 1920 X 1080] = 8", s);
        // Index 1 of the list is 1024 X 768; slider values 4 and 7 give volumes 0.4 and 0.7, a
        // tenth of the value.
        Play.Do("set Resolution_Dropdown 1", "click Toggle_Fullscreen", "set Music_Slider 4", "set Sound_Slider 7");
        Assert.Equal((1024, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(0.4f, Music.volume, 3);
        Assert.Equal(0.7f, SoundController.instance.effectsChannel.volume, 3);
        s = Play.Do("click Instructions", "wait 0.1", "screen");
        Assert.Contains("hud: Instructions", s);
        Assert.Contains("text: All animals move together", s);
        Assert.Contains("hud: Normal", Play.Do("key Space", "wait 0.2", "screen"));
        Play.Do("click Settings", "wait 0.1", "click Back", "wait 0.1");
        Assert.Equal(HUD.HUDMode.Normal, HUD.hudMode);
        Assert.False(Play.Find<SettingsMenu>().GetComponentsInChildren<Slider>().Any());
    }

    [Fact]
    public void Job4_PhoneSettingsMuteAndTurnTheScreen()
    {
        Play.Start("Menu", Phone);
        OpenSettings();
        string s = Play.Do("click Toggle_Sound", "click Toggle_Music", "screen");
        // Muting keeps each channel's volume at 1 and the music playing.
        Assert.Contains("audio: Music = menuMusic playing volume 1 muted", s);
        Assert.Contains("audio: Effects = none stopped volume 1 muted", s);
        CanvasScaler scaler = Play.Find<SettingsMenu>().GetComponentInChildren<CanvasScaler>();
        // Landscape gives a 1920x1080 screen, camera size 9.4 and scaler match 0.75; portrait and
        // auto give 1080x1920, size 12 and match 1. The chosen button is fully opaque, the other
        // two at half alpha.
        foreach (var (button, w, h, size, match) in new[] { ("landscape", 1920, 1080, 9.4f, 0.75f), ("portrait", 1080, 1920, 12f, 1f), ("auto", 1080, 1920, 12f, 1f) })
        {
            Play.Do("click " + button, "wait 0.1");
            Assert.Equal((w, h, size, match), (Screen.width, Screen.height, Camera.main.orthographicSize, scaler.matchWidthOrHeight));
            foreach (string b in new[] { "auto", "portrait", "landscape" })
                Assert.Equal(b == button ? 1f : 0.5f, Obj(b).GetComponent<Image>().color.a);
        }
    }

    [Fact]
    public void Job5_CreditsInTheChosenLanguageWithNightAnimalsAndAnyKeyLeads()
    {
        Play.Start("Menu");
        Play.Do("click Settings", "wait 0.1", "set Language_Dropdown 1", "click Back", "wait 0.1", "click Credits", "wait 2");
        string s = Play.Do("screen");
        Assert.Contains("scene: Credits", s);
        Assert.Contains("text: Программирование\ntext: Геймдизайн\ntext: Графика\n", s);
        // Splitting on the colour text gives one more piece than its count, so 4 pieces mean three
        // renderers in the night colour.
        Assert.Equal(3, s.Split("color (0.29, 0.4, 0.6, 1)").Length - 1);
        Play.Do("key Space", "wait 2");
        Assert.Equal("Menu", Scene);
    }

    [Theory]
    [InlineData("LinuxPlayer", "1920x1080", "desktop", "desktop")]
    [InlineData("Android", "1080x1920", "mobile_portrait", "mobile_landscape")]
    [InlineData("IPhonePlayer", "2436x1125", "mobile_landscape", "iphoneX_portrait")]
    public void CreditsLayoutFitsDeviceAndOrientation(string platform, string size, string layout, string turned)
    {
        Play.Start("Credits", "--platform", platform, "--screen", size);
        CreditsLoader credits = Play.Find<CreditsLoader>();
        GameObject[] layouts = { credits.desktop, credits.mobile_portrait, credits.mobile_landscape, credits.iphoneX_portrait };
        Assert.Equal(new[] { layout }, layouts.Where(l => l.activeSelf).Select(l => l.name));
        // The resize swaps width and height, e.g. 1080x1920 to 1920x1080; desktop keeps its layout
        // while phones switch between portrait and landscape ones.
        Play.Do("resize " + Screen.height + " " + Screen.width, "wait 0.1");
        Assert.Equal(new[] { turned }, layouts.Where(l => l.activeSelf).Select(l => l.name));
        Assert.All(layouts.First(l => l.activeSelf).GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(Constants.animalNightColor, (Color32)r.color));
    }

    [Fact]
    public void Job12_SceneChangeSlidesThePanelFadesTheMusicAndTurnsInputOff()
    {
        Play.Start("Menu");
        Play.Do("wait 1", "click Credits", "wait 0.2");
        // 0.2 s into the change the panel is partly across the screen (offsetMin.x between 1 and
        // its width), the music is fading and keys and the EventSystem are both off.
        RectTransform panel = Black.GetComponent<RectTransform>();
        Assert.True(Black.gameObject.activeInHierarchy);
        Assert.InRange(panel.offsetMin.x, 1, Screen.width);
        Assert.InRange(Music.volume, 0.01f, 0.99f);
        Assert.False(GameController.keysActive || EventSystem.current.enabled);
        // The click and Escape fall while input is off and change nothing; by 0.7 s Credits is
        // loaded and the panel is sliding off (negative offsetMax.x).
        Play.Do("click Play", "key Escape", "wait 0.5");
        Assert.Equal("Credits", Scene);
        Assert.InRange(panel.offsetMax.x, -Screen.width, -1);
        Assert.InRange(Music.volume, 0.01f, 0.99f);
        Assert.True(Music.isPlaying);
        Assert.False(GameController.keysActive);
        // A second later the panel is hidden, the music is back at 1 and input is on again.
        Play.Do("wait 1");
        Assert.False(Black.gameObject.activeInHierarchy);
        Assert.Equal(1f, Music.volume);
        Assert.True(GameController.keysActive && EventSystem.current.enabled);
    }

    // While the new scene is revealed the input must stay off: a click or key must not start
    // another scene change.
    [Fact]
    public void InputStaysOffWhileTheNewSceneIsRevealed()
    {
        Play.Start("Credits");
        Play.Do("wait 1", "key Space", "wait 0.6");
        Assert.Equal("Menu", Scene);
        // At 0.6 s Menu is loaded but the change still counts as in process, so the Play click
        // must be ignored.
        Assert.True(NavigationController.inProcess);
        Play.Do("click Play", "wait 2");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void Job13_PartsThatRemoveTheirObject()
    {
        Play.Start("Menu");
        GameObject onKey = new GameObject("OnKey");
        onKey.AddComponent<DestroyOnClick>();
        GameObject timed = new GameObject("Timed");
        timed.AddComponent<DestoryAfterSeconds>().duration = 0.5f;
        // The timer object must outlive 0.4 s and be gone by 0.6 s, while the other waits for a
        // press and release.
        Play.Do("wait 0.4");
        // A destroyed object compares equal to null through UnityEngine.Object's == operator.
        Assert.True(onKey != null && timed != null);
        Play.Do("wait 0.2");
        Assert.True(timed == null && onKey != null);
        Play.Do("press 0", "release 0");
        Assert.True(onKey == null);
    }

    [Fact]
    public void Job13_PartsThatSizeAnimateAndDraw()
    {
        Play.Start("Menu");
        GameObject list = new GameObject("List");
        list.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 10);
        for (int i = 0; i < 4; i++)
            new GameObject("Item").transform.SetParent(list.transform);
        list.AddComponent<AutoVerticalSize>();
        Animator animator = new GameObject("Animal").AddComponent<Animator>();
        animator.clips.Add(new AnimationClip("Idle", 1));
        animator.clips.Add(new AnimationClip("Walk", 1));
        animator.Play("Walk");
        animator.gameObject.AddComponent<RandomOffset>();
        CustomImageEffect effect = Camera.main.gameObject.AddComponent<CustomImageEffect>();
        Play.Do("wait 0.1");
        // Four children under AutoVerticalSize take the height from 10 to 120 and keep the width
        // at 200.
        Assert.Equal(new Vector2(200, 120), list.GetComponent<RectTransform>().sizeDelta);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
        effect.EffectMaterial = Black.material;
        Play.Do("wait 0.1");

        TextWriter errors = System.Console.Error;
        StringWriter log = new StringWriter();
        // Console.Error is captured while a RandomOffset runs on an object with no Animator and
        // restored before the checks; the log must hold the error line and no exception.
        System.Console.SetError(log);
        new GameObject("NoAnimator").AddComponent<RandomOffset>();
        Play.Do("wait 0.1");
        System.Console.SetError(errors);
        Assert.DoesNotContain("exception:", log.ToString());
        Assert.Contains("error: Random Offset --- NoAnimator does NOT have an animator attached", log.ToString());
    }
}
