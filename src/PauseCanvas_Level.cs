/*
 * Builds the level pause menu from a desktop or mobile prefab, wires its resume, restart,
 * back-to-map, settings and buy buttons, and localizes their labels. ResumeGame and PauseGame each
 * pair a HUD mode change with EventsHandler.PauseGame; HUD_Level and the level's pause button call
 * them. On desktop only, CacheSelected links each button to its Image highlight and refocuses
 * Resume. The canvas is scaled now and again on each orientation change until this object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using TMPro;

public class PauseCanvas_Level : MonoBehaviour {

    [System.NonSerialized]
    private HUD hud;

    private GameObject canvas;

    private TMP_Text text_levelNumber;
    private Button button_Resume;
    private Button button_Restart;
    private Button button_BackToMap;
    private Button button_Settings;
    private Button button_Sound_On;
    private Button button_Sound_Off;
    private Button button_BuyGame;

    private Sprite sound_OnPressed;
    private Sprite sound_On;
    private Sprite sound_Off;
    private Sprite sound_OffPressed;

    /// <summary>
    /// Built only on desktop and null elsewhere, where Focus is never registered.
    /// </summary>
    private Dictionary<GameObject, GameObject> selectedFrameMap;


    public GameObject CreateCanvas(HUD hud) {

        GameObject prefab = null;

        this.hud = hud;

        if (DeviceChange.device == Device.Desktop) {
            prefab = Resources.Load<GameObject>("Prefabs/Canvases/PauseCanvas_Level_desktop");
        } else {
            prefab = Resources.Load<GameObject>("Prefabs/Canvases/PauseCanvas_Level_mobile");
        }

        canvas = GameObject.Instantiate(prefab, transform);

        button_Resume = canvas.transform.Find("Frame").Find("Resume").GetComponent<Button>();
        button_BackToMap = canvas.transform.Find("Frame").Find("Back").GetComponent<Button>();
        button_Restart = canvas.transform.Find("Frame").Find("Restart").GetComponent<Button>();
        button_Settings = canvas.transform.Find("Frame").Find("Settings").GetComponent<Button>();
        button_BuyGame = canvas.transform.Find("Frame").Find("Buy Game").GetComponent<Button>();

        button_Resume.onClick.AddListener(ResumeGame);
        button_Restart.onClick.AddListener(RestartLevel);
        button_BackToMap.onClick.AddListener(GoBackToMap);
        button_Settings.onClick.AddListener(() => { hud.SetHUDMode(HUD.HUDMode.Settings); });
        button_BuyGame.onClick.AddListener(Utilities.OpenGameInStore);

        //Localize the text
        Localization.instance.SetAndCacheText(canvas.transform.Find("Frame").Find("Level_text").GetComponent<TMP_Text>(), "Level");
        Localization.instance.SetAndCacheText(button_Resume.GetComponentInChildren<TMP_Text>(), "Resume");
        Localization.instance.SetAndCacheText(button_BackToMap.GetComponentInChildren<TMP_Text>(), "Back to Map");
        Localization.instance.SetAndCacheText(button_Restart.GetComponentInChildren<TMP_Text>(), "Restart Level");
        Localization.instance.SetAndCacheText(button_Settings.GetComponentInChildren<TMP_Text>(), "Settings");
        Localization.instance.SetAndCacheText(button_BuyGame.GetComponentInChildren<TMP_Text>(), "Buy Full Game");

        //only cache the selected items for when on pc
        if(DeviceChange.device == Device.Desktop) {
            CacheSelected();
        }

        // Scales once for the current orientation, then subscribes so later changes rescale it.
        ScaleCanvas(DeviceChange.currentOrientation);
        EventsHandler.cbOrientationChanged += ScaleCanvas;

        return canvas;
    }

    public void ScaleCanvas(Orientation orientation) {
        Utilities.ScaleCanvasAccordingToResolution(orientation, canvas, 0.85f, 0.85f, 0.5f, 0.5f, 0.5f, 1f);
    }

    private void OnDestroy() {
        EventsHandler.cbOrientationChanged -= ScaleCanvas;
    }

    public void ResumeGame() {
        // The mode switch is deferred to the end of the frame, while the unpause below takes
        // effect immediately.
        hud.SetHUDMode(HUD.HUDMode.Normal);
        EventsHandler.PauseGame(false);
    }

    public void PauseGame() {
        hud.SetHUDMode(HUD.HUDMode.Pause);
        EventsHandler.PauseGame(true);
    }

    public void RestartLevel() {
        ResumeGame();
        // Because ResumeGame's switch is deferred, HUD.hudMode read here still holds the earlier
        // mode, for example Pause when restarting from this menu.
        GameController.instance.RestartLevel(HUD.hudMode);
    }

    public void GoBackToMap() {
        // Unpauses without requesting any HUD mode before leaving the level.
        EventsHandler.PauseGame(false);
        GameController.instance.BackToLevelSelection();
    }


    private void CacheSelected() {
        canvas.AddComponent<ObjectEnabledEvent>().cb_ObjectEnabled += Focus;

        selectedFrameMap = new Dictionary<GameObject, GameObject>();
        selectedFrameMap.Add(button_Resume.gameObject, canvas.transform.Find("Frame").Find("Resume").Find("Image").gameObject);
        selectedFrameMap.Add(button_Restart.gameObject, canvas.transform.Find("Frame").Find("Restart").Find("Image").gameObject);
        selectedFrameMap.Add(button_Settings.gameObject, canvas.transform.Find("Frame").Find("Settings").Find("Image").gameObject);
        selectedFrameMap.Add(button_BackToMap.gameObject, canvas.transform.Find("Frame").Find("Back").Find("Image").gameObject);
        // Unlike the others, the Buy button's Image is found from the button's own transform and
        // not through the Frame path.
        selectedFrameMap.Add(button_BuyGame.gameObject, button_BuyGame.transform.Find("Image").gameObject);
        foreach (GameObject buttonObject in selectedFrameMap.Keys) {
            UISelectedItem selectedItem = buttonObject.AddComponent<UISelectedItem>();
            selectedItem.cb_ItemSelected += (GameObject go) => { Utilities.SetSelectedText(selectedFrameMap, go, true); };
        }

        Focus();
    }

    public void Focus() {
        // Gives Resume both keyboard selection and its highlight, whether when the canvas is first
        // built or when the ObjectEnabledEvent callback fires.
        button_Resume.GetComponent<Selectable>().Select();
        Utilities.SetSelectedText(selectedFrameMap, button_Resume.gameObject, true);
    }
}
