/*
 * Shows a store-page prompt once the player has cleared as many levels as there are fields. Start
 * builds a desktop or mobile canvas, wires its button to the store, hides the map HUD, scales and
 * localizes the canvas, and sets the static isOn flag. Update then dismisses the prompt through
 * DestroyCanvas, which restores the HUD and clears isOn. It does so on Cancel or, on desktop, on
 * any key press not made over a UI element.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class BuyGame_UI : MonoBehaviour
{
    public static bool isOn = false;

    GameObject canvas;
    Selectable storeButton;

    IEnumerator Start()
    {
        // This is equality, not >=, so the prompt appears only when the cleared count exactly
        // matches the field count, e.g. 12 of 12.
        if (FieldsData.playerData.LevelClearedCount == (FieldsData.instance.fieldList.Count))
        {
            //create the canvas
            if (DeviceChange.device == Device.Desktop)
            {
                canvas = Instantiate(Resources.Load<GameObject>("Prefabs/Canvases/BuyGameCanvas_desktop"));
            }
            else
            {
                canvas = Instantiate(Resources.Load<GameObject>("Prefabs/Canvases/BuyGameCanvas_mobile"));
            }

            //get the canvas
            canvas.transform.Find("Frame").Find("StoreButton").GetComponent<Button>().onClick.AddListener(Utilities.OpenGameInStore);
            isOn = true;
            var hud = GameObject.FindObjectOfType<HUDHandler_Map>();
            if (hud != null)
            {
                hud.SetHUDMode(HUD.HUDMode.Hidden);
            }

            ScaleCanvas(DeviceChange.currentOrientation);

            Localization.instance.SetAndCacheText(canvas.transform.Find("Frame").Find("text").GetComponent<TMP_Text>(), "Over 50 levels await in the Full Version!");
            Localization.instance.SetAndCacheText(canvas.transform.Find("Frame").Find("StoreButton").GetComponentInChildren<TMP_Text>(), "Visit Store Page");
        }
        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        // Before Start builds the canvas, and after DestroyCanvas destroys it, canvas compares as
        // null and input is ignored.
        if (canvas == null) return;

        if (Input.GetButtonDown("Cancel"))
        {
            DestroyCanvas();
            return;
        }

        if (DeviceChange.device == Device.Desktop)
        {
            if (Input.anyKeyDown)
            {
                // Clicks over a UI element, such as the store button, leave the canvas open so the
                // button itself can handle them.
                if (EventSystem.current == null || EventSystem.current.IsPointerOverGameObject() == false)
                {
                    DestroyCanvas();
                }
            }
        }
    }

    public void DestroyCanvas()
    {
        var hud = GameObject.FindObjectOfType<HUD>();
        if (hud != null)
        {
            hud.SetHUDMode(HUD.HUDMode.Normal);
        }

        isOn = false;

        Destroy(canvas);
    }

    public void ScaleCanvas(Orientation orientation)
    {
        Utilities.ScaleCanvasAccordingToResolution(orientation, canvas, 0.75f, 0.6f, 0.8f, 1f, 0.8f, 0.4f);
    }
}
