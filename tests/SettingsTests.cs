/*
 * Each test starts the game with a fresh data folder through Play and drives the menu with the
 * player's commands. It then reads back what was kept: the settings JSON in PlayerPrefs and the
 * progress file in that folder. Several tests call Play.Restart on the same folder, which clears
 * the static state, so anything they see afterwards had to come from what was kept. The menu
 * helpers come in from MenuTests by its static import.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuTests;

// The rules under the menu jobs: settings kept and applied at the next start, the language switch,
// canvas scaling, the HUD modes with Cancel, and the reset of progress.
public class SettingsTests
{
    /// <summary>
    /// Parses the PlayerPrefs string again on every access, so each read sees the latest save
    /// rather than a cached copy.
    /// </summary>
    static SettingsConfiguration Saved => JsonUtility.FromJson<SettingsConfiguration>(PlayerPrefs.GetString("Settings"));
    /// <summary>
    /// Reads Saves/Progress.json under the current Play.Data, which Restart keeps and Start
    /// replaces.
    /// </summary>
    static PlayerData Progress => JsonUtility.FromJson<PlayerData>(File.ReadAllText(Path.Combine(Play.Data, "Saves", "Progress.json")));

    [Fact]
    public void DesktopSettingsAreKeptAndAppliedAtTheNextStart()
    {
        Play.Start("Menu");
        // The slider positions 4 and 7 are checked as the stored volumes 0.4 and 0.7, and dropdown
        // indexes 1 and 2 as 1024x768 and "spanish".
        Play.Do("click Settings", "wait 0.1", "set Resolution_Dropdown 1", "click Toggle_Fullscreen", "set Music_Slider 4", "set Sound_Slider 7", "set Language_Dropdown 2");
        SettingsConfiguration saved = Saved;
        Assert.Equal((1024, 768, false, 0.4f, 0.7f, "spanish"), (saved.resolution_width, saved.resolution_height, saved.fullscreenOn, saved.musicVolume, saved.soundVolume, saved.language));

        // Restart puts the static state back first, so the screen, music and effects values below
        // can only come from the kept settings.
        Play.Restart("Menu");
        Assert.Equal((1024, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(0.4f, Music.volume, 3);
        Assert.Equal(0.7f, SoundController.instance.effectsChannel.volume, 3);
        string s = Play.Do("click Settings", "wait 0.1", "screen");
        Assert.Contains("1920 X 1080] = 1", s);
        Assert.Contains("toggle: Toggle_Fullscreen = off", s);
        Assert.Contains("slider: Music_Slider = 4", s);
        Assert.Contains("slider: Sound_Slider = 7", s);
        Assert.Contains("Español] = 2", s);
    }

    [Fact]
    public void PhoneSettingsAreKeptAndAppliedAtTheNextStart()
    {
        Play.Start("Menu", Phone);
        OpenSettings();
        Play.Do("click Toggle_Sound", "click Toggle_Music", "click landscape");
        // Each use of Saved parses the stored JSON separately; all three reads see the same save.
        Assert.Equal((false, false, ScreenOrientation.LandscapeLeft), (Saved.soundOn, Saved.musicOn, Saved.orientation));

        Play.Restart("Menu", Phone);
        string s = Play.Do("wait 0.1", "screen");
        Assert.Contains("audio: Music = menuMusic playing volume 1 muted", s);
        Assert.Contains("audio: Effects = none stopped volume 1 muted", s);
        // 9.4 is the camera size the theory below expects for a landscape phone, so the kept
        // orientation is applied before the first screen.
        Assert.Equal((1920, 1080, 9.4f), (Screen.width, Screen.height, Camera.main.orthographicSize));
        OpenSettings();
        s = Play.Do("screen");
        Assert.Contains("toggle: Toggle_Sound = off", s);
        Assert.Contains("toggle: Toggle_Music = off", s);
        // The chosen orientation button is drawn fully opaque and the other at half alpha.
        Assert.Equal(1f, Obj("landscape").GetComponent<Image>().color.a);
        Assert.Equal(0.5f, Obj("auto").GetComponent<Image>().color.a);
    }

    static void AllShownTexts(string font)
    {
        // FindObjectsOfType returns only active objects, so only texts on screen are checked.
        TMP_Text[] texts = Object.FindObjectsOfType<TMP_Text>();
        Assert.NotEmpty(texts);
        Assert.All(texts, t => Assert.Equal(font, t.font.name));
        // Each text must equal the sentence looked up through the key that textMap holds for it,
        // so a text left untranslated fails here.
        Assert.All(texts, t => Assert.Equal(Localization.instance.GetLocalSentence(Localization.instance.textMap[t]), t.text));
    }

    [Fact]
    public void LanguageRetranslatesEveryTextWithItsFontAndStaysChosen()
    {
        Play.Start("Menu");
        string s = Play.Do("click Settings", "wait 0.1", "set Language_Dropdown 1", "screen");
        // Matching the two titles with the newline between them also checks their order on screen.
        Assert.Contains("text: Настройки\ntext: Разрешение\n", s);
        Assert.Contains("text: Подтвердить", s);
        AllShownTexts("SourceSansPro-Regular SDF");
        Assert.Contains("text: Играть", Play.Do("click Back", "wait 0.1", "screen"));
        AllShownTexts("SourceSansPro-Regular SDF");
        Assert.Equal("russian", Saved.language);

        Play.Restart("Menu");
        Assert.Contains("text: Купить полную версию", Play.Do("screen"));
        AllShownTexts("SourceSansPro-Regular SDF");
        s = Play.Do("click Settings", "wait 0.1", "set Language_Dropdown 2", "screen");
        Assert.Contains("text: Confirmar", s);
        // Choosing Spanish after Russian changes the font as well; moving on to English at index 0
        // keeps it.
        AllShownTexts("Gudea-Regular SDF");
        s = Play.Do("set Language_Dropdown 0", "screen");
        Assert.Contains("text: Settings\ntext: Resolution\n", s);
        AllShownTexts("Gudea-Regular SDF");
        Assert.Equal("english", Saved.language);
    }

    // Settings canvas (0.75, except 1 in middle portrait) and warning dialog (0.8, middle portrait 1,
    // high landscape 0.7, high portrait 0.3); a ratio of exactly 2 is middle. The camera is sized on a phone only.
    [Theory]
    [InlineData("Android", "1080x2340", 0.75f, 0.3f, 12f)]
    [InlineData("Android", "2340x1080", 0.75f, 0.7f, 9.4f)]
    [InlineData("Android", "1080x2160", 1f, 1f, 12f)]
    [InlineData("IPhonePlayer", "1920x1080", 0.75f, 0.8f, 9.4f)]
    [InlineData("Android", "1536x2048", 0.75f, 0.8f, 12f)]
    [InlineData("LinuxPlayer", "1920x1080", 0f, 0f, 5f)]
    public void CanvasesScaleByRatioAndOrientation(string platform, string size, float settings, float warning, float camera)
    {
        // --screen is width x height. For example, 2340/1080 ≈ 2.17 is high, 2160/1080 = 2 counts
        // as middle, and 2048/1536 ≈ 1.33 and 1920/1080 ≈ 1.78 fall below middle. The desktop row
        // expects 0 for both scalers and a camera size of 5.
        Play.Start("Menu", "--platform", platform, "--screen", size);
        OpenSettings();
        // Reset opens the warning dialog, so its scaler can be read.
        Play.Do("click Reset");
        // The true argument includes inactive children, and the last scaler found is the one
        // asserted.
        CanvasScaler settingsScaler = Play.Find<SettingsMenu>().GetComponentsInChildren<CanvasScaler>(true).Last();
        float dialog = Obj("Frame").transform.parent.GetComponent<CanvasScaler>().matchWidthOrHeight;
        Assert.Equal((settings, warning, camera), (settingsScaler.matchWidthOrHeight, dialog, Camera.main.orthographicSize));
    }

    [Fact]
    public void EscapeLeavesSettingsButOnlyClosesAnOpenListAndDoesNothingWhileInputIsOff()
    {
        Play.Start("Menu");
        // With a list open, Escape only closes the list and the mode stays Settings.
        Play.Do("click Settings", "wait 0.1", "open Language_Dropdown", "key Escape", "wait 0.1");
        Assert.Equal(HUD.HUDMode.Settings, HUD.hudMode);
        Assert.True(Obj("Language_Dropdown").transform.Find("Dropdown List") == null);

        // Between the false and true calls, Escape leaves the mode unchanged; input is switched
        // back on so the rest of the test can drive the menu.
        NavigationController.DisableEventSystem(false);
        Play.Do("key Escape", "wait 0.1");
        Assert.Equal(HUD.HUDMode.Settings, HUD.hudMode);
        NavigationController.DisableEventSystem(true);

        // A list left open when the settings close is gone when they open again.
        Play.Do("open Resolution_Dropdown", "click Back", "wait 0.1", "click Settings", "wait 0.1");
        Assert.True(Obj("Resolution_Dropdown").transform.Find("Dropdown List") == null);
        Assert.Contains("> button: Play", Play.Do("key Escape", "wait 0.1", "screen"));
        // The mode is set directly because the test needs a Hidden HUD, where Escape must not
        // bring the buttons back.
        Play.Find<HUD_Menu>().SetHUDMode(HUD.HUDMode.Hidden);
        string s = Play.Do("wait 0.1", "key Escape", "wait 0.1", "screen");
        Assert.Contains("hud: Hidden", s);
        Assert.DoesNotContain("button:", s);
    }

    [Fact]
    public void ResetProgressAsksFirstAndOnlyYesErases()
    {
        Play.Start("Menu");
        // Marks level 0 cleared so the erase has something to remove.
        FieldsData.playerData.SetLevelAsClear(0);
        string s = Play.Do("click Settings", "wait 0.1", "click Reset", "screen");
        Assert.Contains("> button: No_Button", s);
        Assert.DoesNotContain("button: Back", s);
        s = Play.Do("click No_Button", "wait 0.1", "screen");
        Assert.Contains("> button: Back", s);
        Assert.DoesNotContain("No_Button", s);
        // Escape closes the dialog the same way No does.
        Play.Do("click Reset", "key Escape", "wait 0.1");
        Assert.DoesNotContain("No_Button", Play.Do("screen"));
        // Neither No nor Escape touched the kept progress file.
        Assert.Equal(new[] { 0 }, Progress.levels_Cleared);

        HUD_Menu hud = Play.Find<HUD_Menu>();
        Play.Do("click Settings", "wait 0.1", "click Reset", "click Yes_Button");
        Assert.Empty(Progress.levels_Cleared);
        // Yes erases at once and starts a scene change. After the wait the menu is loaded again,
        // so the old HUD_Menu compares equal to null because Unity destroyed it.
        Assert.True(NavigationController.inProcess);
        Assert.Contains("> button: Play", Play.Do("wait 2", "screen"));
        Assert.True(hud == null);
        Assert.Equal("Menu", Scene);
    }
}
