/*
 * Builds the main menu's button canvas on desktop only. On any other device it returns null, and
 * the HUD then has no buttons canvas to show. Each button is wired to a scene change, the Settings
 * mode, quitting or the store, and its label is localized. CacheSelected then links every button
 * to its Arrow marker, so that whichever button becomes selected shows its arrow through
 * Utilities.SetSelectedText. Focus moves selection back to Play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using TMPro;

public class ButtonsCanvas_Menu : MonoBehaviour {

    private GameObject canvas;
    private Button button_Play;
    private Button button_Settings;
    private Button button_Credits;
    private Button button_Quit;
    private Button button_BuyGame;

    /// <summary>
    /// Maps each button object to the Arrow object found under that button's Text child.
    /// </summary>
    private Dictionary<GameObject, GameObject> selectedFrameMap;


    public GameObject CreateCanvas(HUD hud) {

        GameObject prefab = null;
        if (DeviceChange.device == Device.Desktop) {
            prefab = Resources.Load<GameObject>("Prefabs/Canvases/ButtonsCanvas_Menu");
        } else {
            // HUD.SetHUDMode null-checks its canvases, so Normal mode then activates nothing from
            // this component.
            return null;
        }

        canvas = GameObject.Instantiate(prefab, transform);

        button_Play = canvas.transform.Find("Play").GetComponent<Button>();
        button_Settings = canvas.transform.Find("Settings").GetComponent<Button>();
        button_Credits = canvas.transform.Find("Credits").GetComponent<Button>();
        button_Quit = canvas.transform.Find("Quit").GetComponent<Button>();
        button_BuyGame = canvas.transform.Find("Buy Game").GetComponent<Button>();

        button_Settings.onClick.AddListener(() => { hud.SetHUDMode(HUD.HUDMode.Settings); });
        button_Play.onClick.AddListener(() => { NavigationController.instance.GoToScene("LevelSelect"); });
        button_Credits.onClick.AddListener(() => { NavigationController.instance.GoToScene("Credits"); });
        button_Quit.onClick.AddListener(() => { Application.Quit(); });
        button_BuyGame.onClick.AddListener(Utilities.OpenGameInStore);

        //set the buttons' text based on the language
        Localization.instance.SetAndCacheText(button_Play.GetComponentInChildren<TMP_Text>(), "Play");
        Localization.instance.SetAndCacheText(button_Settings.GetComponentInChildren<TMP_Text>(), "Settings");
        Localization.instance.SetAndCacheText(button_Credits.GetComponentInChildren<TMP_Text>(), "Credits");
        Localization.instance.SetAndCacheText(button_Quit.GetComponentInChildren<TMP_Text>(), "Quit");
        Localization.instance.SetAndCacheText(button_BuyGame.GetComponentInChildren<TMP_Text>(), "Buy Full Game");
        

        // Must run after the button fields are assigned, because the selection map is keyed by
        // them.
        CacheSelected();

        return canvas;
    }


    private void CacheSelected() {
        // Focus is registered on an ObjectEnabledEvent added to the canvas, so Play is reselected
        // through that callback.
        canvas.AddComponent<ObjectEnabledEvent>().cb_ObjectEnabled += Focus;

        selectedFrameMap = new Dictionary<GameObject, GameObject>();
        // Every button needs a Text/Arrow child path; if any link is missing, the chained Find
        // call fails on null.
        selectedFrameMap.Add(button_Play.gameObject, canvas.transform.Find("Play").Find("Text").Find("Arrow").gameObject);
        selectedFrameMap.Add(button_Settings.gameObject, canvas.transform.Find("Settings").Find("Text").Find("Arrow").gameObject);
        selectedFrameMap.Add(button_Credits.gameObject, canvas.transform.Find("Credits").Find("Text").Find("Arrow").gameObject);
        selectedFrameMap.Add(button_Quit.gameObject, canvas.transform.Find("Quit").Find("Text").Find("Arrow").gameObject);
        selectedFrameMap.Add(button_BuyGame.gameObject, canvas.transform.Find("Buy Game").Find("Text").Find("Arrow").gameObject);
        // Each button gets its own UISelectedItem, and selecting it highlights that button's arrow
        // through the shared map.
        foreach (GameObject buttonObject in selectedFrameMap.Keys) {
            UISelectedItem selectedItem = buttonObject.AddComponent<UISelectedItem>();
            selectedItem.cb_ItemSelected += (GameObject go) => { Utilities.SetSelectedText(selectedFrameMap, go, true); };
        }

        // Gives Play both the initial selection and the arrow highlight.
        Focus();
    }

    public void Focus() {
        button_Play.GetComponent<Selectable>().Select();
        Utilities.SetSelectedText(selectedFrameMap, button_Play.gameObject, true);
    }

}
