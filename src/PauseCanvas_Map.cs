/*
 * Builds the map screen's pause menu from a desktop or mobile prefab, chosen by
 * DeviceChange.device, then localizes its five buttons and wires them to HUD modes, scene
 * navigation, quitting and the store. CreateCanvas must run before ScaleCanvas, CacheSelected or
 * Focus, because those read the canvas and button fields it fills. On desktop only, CacheSelected
 * pairs each button with its "Image" child so Utilities.SetSelectedText can show a frame on the
 * selected one. It also hooks Focus to an ObjectEnabledEvent added to the canvas. The canvas is
 * rescaled on each orientation change until this component is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
public class PauseCanvas_Map : MonoBehaviour 
{
    GameObject canvas;
    Button button_Resume;
    Button button_BackToMenu;
	Button button_Settings;
	Button button_BackToDesktop;
	Button button_BuyGame;
	/// <summary>
	/// Maps each button's GameObject to its highlight frame. Only CacheSelected assigns it, so it
	/// stays null on mobile.
	/// </summary>
	private Dictionary<GameObject, GameObject> selectedFrameMap;
    /// <summary>
    /// Returns the instantiated canvas, parented under this object. The prefab root must have
    /// children named exactly "Resume", "BackToMenu", "Quit", "Settings" and "Buy Game", each with
    /// a Button and a TMP_Text below it.
    /// </summary>
    public GameObject CreateCanvas(HUD hud)
    {
        GameObject canvasObj = null;

		if(DeviceChange.device == Device.Desktop)
		{
            canvasObj = Resources.Load<GameObject>("Prefabs/Canvases/PauseCanvas_Map_desktop");            
		}
		else
		{
            canvasObj = Resources.Load<GameObject>("Prefabs/Canvases/PauseCanvas_Map_mobile");
        }
        canvas = Instantiate(canvasObj, this.transform);
        button_Resume = canvas.transform.Find("Resume").GetComponent<Button>();
        button_BackToMenu = canvas.transform.Find("BackToMenu").GetComponent<Button>();
        button_BackToDesktop = canvas.transform.Find("Quit").GetComponent<Button>();
        button_Settings = canvas.transform.Find("Settings").GetComponent<Button>();
        button_BuyGame = canvas.transform.Find("Buy Game").GetComponent<Button>();
        Localization.instance.SetAndCacheText(button_Resume.GetComponentInChildren<TMP_Text>(), "Resume");
        Localization.instance.SetAndCacheText(button_BackToMenu.GetComponentInChildren<TMP_Text>(), "Back to Menu");   
        Localization.instance.SetAndCacheText(button_Settings.GetComponentInChildren<TMP_Text>(), "Settings");
        Localization.instance.SetAndCacheText(button_BuyGame.GetComponentInChildren<TMP_Text>(), "Buy Full Game");     
		button_Settings.onClick.AddListener(()=>
        {
			hud.SetHUDMode(HUD.HUDMode.Settings);
        });
		button_Resume.onClick.AddListener(()=>
		{
            hud.SetHUDMode(HUD.HUDMode.Normal);            
		});
		button_BackToMenu.onClick.AddListener(()=>
		{
            NavigationController.instance.GoToScene("Menu");
		});
        button_BackToDesktop.onClick.AddListener(()=>
        {
            Application.Quit();
        });
        button_BuyGame.onClick.AddListener(Utilities.OpenGameInStore);
		if(DeviceChange.device == Device.Desktop)
		{
            Localization.instance.SetAndCacheText(button_BackToDesktop.GetComponentInChildren<TMP_Text>(), "Quit to Desktop");
            // Selection frames and the Focus hook are set up only on desktop.
            CacheSelected();
		}
		else
		{
            Localization.instance.SetAndCacheText(button_BackToDesktop.GetComponentInChildren<TMP_Text>(), "Quit");
		}
		// Scales once for the current orientation, then subscribes for later changes. OnDestroy
		// removes the subscription.
		ScaleCanvas(DeviceChange.currentOrientation);
        EventsHandler.cbOrientationChanged += ScaleCanvas;

        return canvas;    
	}
    public void ScaleCanvas(Orientation orientation)
    {
        Utilities.ScaleCanvasAccordingToResolution(orientation, canvas, 0.85f, 0.85f, 0.5f, 0.5f, 0.5f, 1f);
    }
    void OnDestroy()
    {
        EventsHandler.cbOrientationChanged -= ScaleCanvas;    
    }
	void CacheSelected()
	{
        canvas.AddComponent<ObjectEnabledEvent>().cb_ObjectEnabled += Focus;
		selectedFrameMap = new Dictionary<GameObject, GameObject>();
		selectedFrameMap.Add(button_Resume.gameObject, canvas.transform.Find("Resume").Find("Image").gameObject);
		selectedFrameMap.Add(button_BackToMenu.gameObject, canvas.transform.Find("BackToMenu").Find("Image").gameObject);
		selectedFrameMap.Add(button_Settings.gameObject, canvas.transform.Find("Settings").Find("Image").gameObject);
		selectedFrameMap.Add(button_BackToDesktop.gameObject, canvas.transform.Find("Quit").Find("Image").gameObject);
		// Finding "Image" under the button's own transform reaches the same child as going through
		// canvas, since button_BuyGame sits on the "Buy Game" child.
		selectedFrameMap.Add(button_BuyGame.gameObject, button_BuyGame.transform.Find("Image").gameObject);
		foreach (GameObject item in selectedFrameMap.Keys)
		{
			UISelectedItem script = item.AddComponent<UISelectedItem>();
			// Each handler reads the selectedFrameMap field when a selection happens, so all
			// buttons share the one map built here.
			script.cb_ItemSelected += (GameObject go) =>
			{
                Utilities.SetSelectedText(selectedFrameMap, go, true);
			};
		}
		// Ends by selecting Resume so its frame shows as soon as the menu is built.
		Focus();
	}
    /// <summary>
    /// Moves UI selection to Resume and highlights its frame through selectedFrameMap.
    /// </summary>
    public void Focus()
    {
        button_Resume.GetComponent<Selectable>().Select();
        Utilities.SetSelectedText(selectedFrameMap, button_Resume.gameObject, true);
    }
}
