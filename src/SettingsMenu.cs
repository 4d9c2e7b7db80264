/*
 * Builds the settings screen from a desktop or mobile prefab and binds its controls to the shared
 * static settingsConfig and to SoundController, Screen and Localization. After each change it
 * saves the config as JSON in PlayerPrefs under "Settings", and saves once more on destroy.
 * Desktop gets a resolution dropdown, a fullscreen toggle and 0–10 volume sliders with selection
 * frames; mobile gets sound and music toggles and three orientation buttons. CreateCanvas must be
 * called first, since it fills every control field and stores the HUD that CreateInstructions
 * later passes on. Resetting progress goes through a separate warning canvas, which hides this one
 * until it is dismissed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class SettingsMenu : MonoBehaviour
{
	/// <summary>
	/// Set by CreateCanvas and handed to the instructions canvas in CreateInstructions.
	/// </summary>
	[System.NonSerialized]
	HUD hud;
	GameObject canvas;
	Dropdown dropdown_Resolution;
	TMP_Dropdown dropdown_Language;
	Toggle toggle_Fullscreen;
	Slider slider_musicVolume;
	Slider slider_effectsVolume;
	Button button_Back;
	Button button_Reset;
	Button button_Instructions;

	Toggle toggle_sound;
	Toggle toggle_music;

	Button button_orientation_auto;
	Button button_orientation_portrait;
	Button button_orientation_landscape;

	/// <summary>
	/// Filled in the same order as supportedResolutions, so dropdown index n names
	/// supportedResolutions[n].
	/// </summary>
	List<string> resolution_strings = new List<string>();
	List<Resolution> supportedResolutions;

	/// <summary>
	/// Static, so all instances share it. The change handlers write into it directly, so it must be
	/// assigned before any control is changed.
	/// </summary>
	public static SettingsConfiguration settingsConfig;

	/// <summary>
	/// Created lazily by SelectItem.
	/// </summary>
	GameObject cursor;
	Dictionary<GameObject, GameObject> selectedFrameMap;

    /// <summary>
    /// Handles later orientation changes. CreateCanvas scales once itself for the orientation at
    /// build time.
    /// </summary>
    void Start()
    {
        EventsHandler.cbOrientationChanged += ScaleCanvas;    
    }
    void OnDestroy()
    {
        EventsHandler.cbOrientationChanged -= ScaleCanvas;
		// Persists whatever the controls last wrote into settingsConfig.
		SaveSettingsConfig();    
    }
	public GameObject CreateCanvas(HUD hud)
	{
		if(settingsConfig != null)
		{
             // Replays the saved settings before any control below reads its starting state from
             // Screen, SoundController or Localization.
             settingsConfig.InvokeSettings();
		}
		GameObject canvasObj = null;
		this.hud = hud;

		if(DeviceChange.device == Device.Desktop)
		{
			canvasObj = Resources.Load<GameObject>("Prefabs/Canvases/SettingsCanvas_desktop");
		}
		else
		{
			canvasObj = Resources.Load<GameObject>("Prefabs/Canvases/SettingsCanvas_mobile");
		}
        canvas = Instantiate(canvasObj, this.transform);
		// All controls are looked up under the "bgFrame" child of the prefab root.
		dropdown_Language = canvas.transform.Find("bgFrame").Find("Language_Dropdown").GetComponent<TMP_Dropdown>();
		button_Back = canvas.transform.Find("bgFrame").Find("Back").GetComponent<Button>();
		button_Reset = canvas.transform.Find("bgFrame").Find("Reset").GetComponent<Button>();
		button_Instructions = canvas.transform.Find("bgFrame").Find("Instructions").GetComponent<Button>();

		if(DeviceChange.device == Device.Desktop)
		{
			dropdown_Resolution = canvas.transform.Find("bgFrame").Find("Resolution_Dropdown").GetComponent<Dropdown>();
			toggle_Fullscreen = canvas.transform.Find("bgFrame").Find("Toggle_Fullscreen").GetComponent<Toggle>();
			slider_musicVolume = canvas.transform.Find("bgFrame").Find("Music_Slider").GetComponent<Slider>();
			slider_effectsVolume = canvas.transform.Find("bgFrame").Find("Sound_Slider").GetComponent<Slider>();

			Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Resolution_Text").GetComponentInChildren<TMP_Text>(), "Resolution");
			Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Fullscreen_Mode_Text").GetComponentInChildren<TMP_Text>(), "Fullscreen");
			Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Music_Volume_Text").GetComponentInChildren<TMP_Text>(), "Music");
			Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Sound_Volume_Text").GetComponentInChildren<TMP_Text>(), "Sound");
			Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Back").GetComponentInChildren<TMP_Text>(), "Confirm");

			PopulateDropdown_Resolution(dropdown_Resolution);
			// The starting state is assigned before the listener is added, so it neither triggers
			// a save nor writes into settingsConfig.
			toggle_Fullscreen.isOn = Screen.fullScreen;
			toggle_Fullscreen.onValueChanged.AddListener((bool isOn) => 
			{
                // The chained assignment applies fullscreen to the screen and records it in the
                // config in one step.
                Screen.fullScreen = settingsConfig.fullscreenOn = isOn;
                SaveSettingsConfig();
			});
			// Sliders use a 0–10 scale while SoundController holds the volume divided by ten. For
			// example, a volume of 0.7 shows as 7. The values are set before the listeners are
			// added.
			slider_musicVolume.value = SoundController.instance.Volume_music * 10f;
            slider_effectsVolume.value = SoundController.instance.Volume_effects * 10f;
			slider_musicVolume.onValueChanged.AddListener(SetVolume_Music);
			slider_effectsVolume.onValueChanged.AddListener(SetVolume_Effects);
            // Sizes the handles for their starting values. The volume setters resize them on each
            // later change.
            ScaleSliderHandle(slider_musicVolume);
			ScaleSliderHandle(slider_effectsVolume);
			CacheSelected();
		}
		else
		{
			toggle_sound = canvas.transform.Find("bgFrame").Find("Toggle_Sound").GetComponent<Toggle>();
			toggle_music = canvas.transform.Find("bgFrame").Find("Toggle_Music").GetComponent<Toggle>();
			button_orientation_auto = canvas.transform.Find("bgFrame").Find("Orientation_Buttons").Find("auto").GetComponent<Button>();
			button_orientation_portrait = canvas.transform.Find("bgFrame").Find("Orientation_Buttons").Find("portrait").GetComponent<Button>();
			button_orientation_landscape = canvas.transform.Find("bgFrame").Find("Orientation_Buttons").Find("landscape").GetComponent<Button>();

			Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Music_Text").GetComponentInChildren<TMP_Text>(), "Music");
			Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Sound_Text").GetComponentInChildren<TMP_Text>(), "Sound");
			Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Back").GetComponentInChildren<TMP_Text>(), "Back");

			// Same order as on desktop: starting states first, listeners after, so building the
			// screen does not save.
			toggle_sound.isOn = SoundController.instance.sound_on;
			toggle_music.isOn = SoundController.instance.music_on;
			toggle_sound.onValueChanged.AddListener(SetSound);
			toggle_music.onValueChanged.AddListener(SetMusic);
			PopulateOrientationButtons();
		}
		Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Settings_Text").GetComponentInChildren<TMP_Text>(), "Settings");
		Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Instructions").GetComponentInChildren<TMP_Text>(), "Instructions");
		Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Language_Text").GetComponentInChildren<TMP_Text>(), "Language");
		Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Reset").GetComponentInChildren<TMP_Text>(), "Reset Progress");
		Localization.instance.SetAndCacheText(canvas.transform.Find("bgFrame").Find("Back").GetComponentInChildren<TMP_Text>(), "Confirm");
		PopulateLanguageDropdown(dropdown_Language);


		// Returns the HUD to normal mode. If a PauseCanvas_Level sits on this same GameObject, it
		// also resumes the game.
		button_Back.onClick.AddListener(()=>
		{
            hud.SetHUDMode(HUD.HUDMode.Normal);
            PauseCanvas_Level pauseCanvas = GetComponent<PauseCanvas_Level>();
            if(pauseCanvas != null)
            {
                pauseCanvas.ResumeGame();
            }                
		});
		button_Reset.onClick.AddListener(()=>
		{
			AttemptResetProgress();
		});
		button_Instructions.onClick.AddListener(()=>
		{
			hud.SetHUDMode(HUD.HUDMode.Instructions);
		});

		ScaleCanvas(DeviceChange.currentOrientation);
		return canvas;
	}
    public void ScaleCanvas(Orientation orientation)
    {
        Utilities.ScaleCanvasAccordingToResolution(orientation, canvas, 0.75f, 0.75f, 0.75f, 1f, 0.75f, 0.75f);
    }
	/// <summary>
	/// Converts the slider value back to SoundController's scale, so slider 7 gives 0.7. It stores
	/// that value in both SoundController and the config, then resizes the handle and saves.
	/// </summary>
	public void SetVolume_Music(float volume)
	{
        SoundController.instance.Volume_music = settingsConfig.musicVolume = volume / 10;
		ScaleSliderHandle(slider_musicVolume);
        SaveSettingsConfig();
	}
	public void SetVolume_Effects(float volume)
	{
        SoundController.instance.Volume_effects = settingsConfig.soundVolume = volume / 10f;
		ScaleSliderHandle(slider_effectsVolume);
        SaveSettingsConfig();
	}
	/// <summary>
	/// Opens an unparented warning canvas for the current device and hides the settings canvas
	/// while it is up. Selection starts on No, so the default choice keeps the saved progress.
	/// </summary>
	public void AttemptResetProgress()
	{
		GameObject warningCanvas = null;

		if(DeviceChange.device == Device.Desktop)
		{
			warningCanvas = Resources.Load<GameObject>("Prefabs/Canvases/WarningCanvas_desktop");
		}
		else
		{
			warningCanvas = Resources.Load<GameObject>("Prefabs/Canvases/WarningCanvas_mobile");
		}

		GameObject instance = Instantiate(warningCanvas);
		Localization.instance.SetAndCacheText(instance.transform.Find("Frame").Find("Text").GetComponent<TMP_Text>(), "This will erase all saved progress. Are you sure?");
		Localization.instance.SetAndCacheText(instance.transform.Find("Frame").Find("Warning_Text").GetComponentInChildren<TMP_Text>(), "Warning!");
		Localization.instance.SetAndCacheText(instance.transform.Find("Frame").Find("Yes_Button").GetComponentInChildren<TMP_Text>(), "Yes");
		Localization.instance.SetAndCacheText(instance.transform.Find("Frame").Find("No_Button").GetComponentInChildren<TMP_Text>(), "No");
		Button YesButton = instance.transform.Find("Frame").Find("Yes_Button").GetComponent<Button>();
		Button NoButton = instance.transform.Find("Frame").Find("No_Button").GetComponent<Button>();
		canvas.SetActive(false);
		NoButton.Select();
		YesButton.onClick.AddListener(()=>
		{
			// Confirming replaces the player data, re-enables keys, clears the paused flag and
			// loads the Menu scene.
			FieldsData.instance.NewPlayerData();
            GameController.keysActive = true;
            EventsHandler.gamePaused = false;
            NavigationController.instance.GoToScene("Menu");
		});
		NoButton.onClick.AddListener(()=>
		{
			// Declining shows the settings canvas again and returns selection to Back when Back is
			// active, then removes the warning.
			canvas.SetActive(true);
            if(button_Back != null && button_Back.gameObject.activeInHierarchy)
            {
                button_Back.Select();
            }
			Destroy(instance);
		});
		// The first Button found under the warning canvas also gets the restore-and-destroy
		// handler, on top of any it already has.
		instance.GetComponentInChildren<Button>().onClick.AddListener(()=>
		{
			canvas.SetActive(true);
            if(button_Back != null && button_Back.gameObject.activeInHierarchy)
            {
                button_Back.Select();
            }
			Destroy(instance);
		});
		instance.AddComponent<DestroyOnEscape>();
		// Scaled once for the orientation at open time. It is not subscribed to later orientation
		// changes.
		Utilities.ScaleCanvasAccordingToResolution(DeviceChange.currentOrientation, instance, 0.8f, 0.8f, 0.8f, 1f, 0.7f, 0.3f);
	}
	/// <summary>
	/// Each kept resolution becomes a "W X H" option, for example "1920 X 1080". The saved size is
	/// matched by that same string, and IndexOf yields -1 when it is absent. The listener is added
	/// after the value is set, so the initial selection does not call ChangeResolution.
	/// </summary>
	void PopulateDropdown_Resolution(Dropdown dropdown)
	{
		CacheSupportedResolutions();
		supportedResolutions.ForEach(res=>
		{
			resolution_strings.Add(string.Format("{0} X {1}", res.width, res.height));
		});
		dropdown.ClearOptions();
		dropdown.AddOptions(resolution_strings);
        if(settingsConfig != null)
        {
            dropdown.value = resolution_strings.IndexOf(string.Format("{0} X {1}", settingsConfig.resolution_width, settingsConfig.resolution_height));    
        }
		dropdown.RefreshShownValue();
		dropdown.onValueChanged.AddListener(ChangeResolution);
	}
	

	/// <summary>
	/// Keeps each entry of Screen.resolutions whose width and height match an entry in
	/// Constants.resolutions, at most one per size. It preserves the order of Screen.resolutions.
	/// </summary>
	void CacheSupportedResolutions()
	{
		supportedResolutions = new List<Resolution>();
		foreach (Resolution res in Screen.resolutions) 
		{
			foreach (SupportedResolution item in Constants.resolutions) 
			{
				// Contains compares the whole Resolution struct, so the same size at another
				// refresh rate passes it. The inner loop below compares only width and height. For
				// example, with 1920×1080 listed at 60 Hz and then 144 Hz, only the 60 Hz entry is
				// kept.
				if(res.width == item.width && res.height == item.height && !supportedResolutions.Contains(res))
				{
					bool duplicate = false;
					foreach (Resolution added in supportedResolutions)
					{
						if(res.width == added.width && res.height == added.height)
						{
							duplicate = true;
							break;
						}
					}
					if(!duplicate)
					{
						supportedResolutions.Add(res);
						// Only skips to the next Constants entry; the scan over
						// Constants.resolutions goes on.
						continue;
					}
				}
			}
		}
	}

	/// <summary>
	/// Dims all three buttons to half alpha, then restores full white on the one matching the saved
	/// orientation. Any other orientation, such as LandscapeRight, leaves all three dimmed.
	/// </summary>
	void SetOrientationButtonsAlpha()
	{
		Color alpha = Color.white;
		alpha.a = .5f;
		button_orientation_auto.GetComponent<Image>().color = alpha;
		button_orientation_portrait.GetComponent<Image>().color = alpha;
		button_orientation_landscape.GetComponent<Image>().color = alpha;
        switch(settingsConfig.orientation)
        {
            case ScreenOrientation.AutoRotation:
                button_orientation_auto.GetComponent<Image>().color = Color.white;
            break;
            case ScreenOrientation.Portrait:
                button_orientation_portrait.GetComponent<Image>().color = Color.white;
            break;
            case ScreenOrientation.LandscapeLeft:
                button_orientation_landscape.GetComponent<Image>().color = Color.white;
            break;
        }
	}
	void PopulateOrientationButtons()
	{
        if(settingsConfig != null)
        {
            // Applies the saved orientation before the buttons are highlighted from it.
            Screen.orientation = settingsConfig.orientation;
        }
		SetOrientationButtonsAlpha();
		button_orientation_auto.onClick.AddListener(()=>
		{
			Screen.orientation = settingsConfig.orientation = ScreenOrientation.AutoRotation;
			SetOrientationButtonsAlpha();
			SaveSettingsConfig();
		});
		button_orientation_portrait.onClick.AddListener(()=>
		{
			Screen.orientation = settingsConfig.orientation = ScreenOrientation.Portrait;
			SetOrientationButtonsAlpha();
			SaveSettingsConfig();
		});
		button_orientation_landscape.onClick.AddListener(()=>
		{
			Screen.orientation = settingsConfig.orientation = ScreenOrientation.LandscapeLeft;
			SetOrientationButtonsAlpha();
			SaveSettingsConfig();
		});
	}

	/// <summary>
	/// Builds two parallel lists: internal language names and display names. "english"/"English"
	/// always comes first at index 0, followed by each localizationMap entry in the dictionary's
	/// enumeration order. The dropdown index therefore maps straight into languageNames.
	/// </summary>
	void PopulateLanguageDropdown(TMP_Dropdown dropdown)
	{
		dropdown.ClearOptions();
		List<string> languageNames = new List<string>();
		List<string> displayNames = new List<string>();
		languageNames.Add("english");
		displayNames.Add("English");
		foreach (LanguageData item in Localization.instance.localizationMap.Values) 
		{
			languageNames.Add(item.name);
			displayNames.Add(item.displayName);
		}
		dropdown.AddOptions(displayNames);
		// Yields -1 when the current language is in neither list. The listener is added
		// afterwards, so this assignment does not change the language or save.
		dropdown.value = languageNames.IndexOf(Localization.currentLanguage);
		dropdown.RefreshShownValue();
		dropdown.onValueChanged.AddListener((int i)=>
		{
			Localization.instance.ChangeLanguage(languageNames[i]);
			SaveSettingsConfig();
		});
	}
	/// <summary>
	/// Keeps the handle's bottom offset at -5 and lowers its top by 10 units per step below 10. For
	/// value v the top offset is -((10 - v) * 10 - 5). For example, v = 7 gives -25, v = 10 gives
	/// 5, and v = 0 gives -95.
	/// </summary>
	void ScaleSliderHandle(Slider slider)
	{
		RectTransform handle = slider.transform.Find("Handle Slide Area").Find("Handle").GetComponent<RectTransform>();
		handle.offsetMin = new Vector2( handle.offsetMin.x, -5f);
		handle.offsetMax = new Vector2( handle.offsetMax.x, -((10f - slider.value) * 10f - 5f));
	}
	/// <summary>
	/// Reads index n from supportedResolutions, which has the same order as the dropdown options.
	/// It records the size in the config and applies it while keeping the current fullscreen state.
	/// </summary>
	public void ChangeResolution (int n)
	{
		settingsConfig.resolution_width = supportedResolutions[n].width;
        settingsConfig.resolution_height = supportedResolutions[n].height;
		Screen.SetResolution(supportedResolutions[n].width, supportedResolutions[n].height, Screen.fullScreen);
        SaveSettingsConfig();
	}
	/// <summary>
	/// Instantiates the instructions canvas without a parent and gives its CloseInstructions the
	/// HUD stored by CreateCanvas. The caller owns the returned object.
	/// </summary>
	public GameObject CreateInstructions()
	{
		GameObject instructionCanvas = null;
		if(DeviceChange.device == Device.Desktop)
		{
			instructionCanvas = Resources.Load<GameObject>("Prefabs/Canvases/InstructionsCanvas_desktop");
		}
		else
		{
			instructionCanvas = Resources.Load<GameObject>("Prefabs/Canvases/InstructionsCanvas_mobile");
		}
		GameObject obj = Instantiate(instructionCanvas);
		obj.AddComponent<CloseInstructions>();
		obj.GetComponent<CloseInstructions>().hud = hud;
		return obj;
	}
	/// <summary>
	/// Desktop only. Dropdowns, the toggle and the sliders map to the "Image" under their label
	/// rows, while buttons map to their own "Image" child. Each control gets a UISelectedItem that
	/// highlights its frame on selection, and Focus is hooked to the canvas's ObjectEnabledEvent.
	/// </summary>
	void CacheSelected()
	{
		canvas.AddComponent<ObjectEnabledEvent>().cb_ObjectEnabled += Focus;
		selectedFrameMap = new Dictionary<GameObject, GameObject>();
		selectedFrameMap.Add(dropdown_Resolution.gameObject, canvas.transform.Find("bgFrame").Find("Resolution_Text").Find("Image").gameObject);
		selectedFrameMap.Add(toggle_Fullscreen.gameObject, canvas.transform.Find("bgFrame").Find("Fullscreen_Mode_Text").Find("Image").gameObject);
		selectedFrameMap.Add(slider_musicVolume.gameObject, canvas.transform.Find("bgFrame").Find("Music_Volume_Text").Find("Image").gameObject);
		selectedFrameMap.Add(slider_effectsVolume.gameObject, canvas.transform.Find("bgFrame").Find("Sound_Volume_Text").Find("Image").gameObject);
		selectedFrameMap.Add(dropdown_Language.gameObject, canvas.transform.Find("bgFrame").Find("Language_Text").Find("Image").gameObject);
		selectedFrameMap.Add(button_Back.gameObject, button_Back.transform.Find("Image").gameObject);
		selectedFrameMap.Add(button_Reset.gameObject, button_Reset.transform.Find("Image").gameObject);
		selectedFrameMap.Add(button_Instructions.gameObject, button_Instructions.transform.Find("Image").gameObject);
		foreach (GameObject item in selectedFrameMap.Keys)
		{
			UISelectedItem script = item.AddComponent<UISelectedItem>();
			script.cb_ItemSelected += (GameObject go) =>
			{
                Utilities.SetSelectedText(selectedFrameMap, go, true);
			};
		}
		// Ends with the music slider selected and framed.
		Focus();
	}

	/// <summary>
	/// Creates the cursor prefab on first use and moves it onto obj's position.
	/// </summary>
	void SelectItem(GameObject obj)
	{
		if(cursor == null)
		{
			cursor = CreateCursor();
		}
		cursor.transform.position = obj.transform.position;
	}
	GameObject CreateCursor()
	{
		GameObject instance = Instantiate(Resources.Load<GameObject>("Prefabs/UI/MenuCursor"));
		return instance;
	}
	/// <summary>
	/// Selects the music slider and frames it. It relies on the desktop-only slider and
	/// selectedFrameMap.
	/// </summary>
	public void Focus()
	{
		slider_musicVolume.GetComponent<Selectable>().Select();
        Utilities.SetSelectedText(selectedFrameMap, slider_musicVolume.gameObject, true);
	}
    /// <summary>
    /// Records the sound flag, applies it through SoundController and saves. The music handler
    /// below follows the same steps.
    /// </summary>
    public void SetSound(bool isOn)
    {
        settingsConfig.soundOn = isOn;
        SoundController.instance.ToggleSound(isOn);
        SaveSettingsConfig();
    }
    public void SetMusic(bool isOn)
    {
        settingsConfig.musicOn = isOn;
        SoundController.instance.ToggleMusic(isOn);
        SaveSettingsConfig();
    }
    /// <summary>
    /// Serializes the shared config with JsonUtility into PlayerPrefs. PlayerPrefs reaches disk on
    /// PlayerPrefs.Save or when the application quits.
    /// </summary>
    public static void SaveSettingsConfig()
    {
        PlayerPrefs.SetString("Settings", JsonUtility.ToJson(settingsConfig));    
    }
}
