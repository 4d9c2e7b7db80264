/*
 * Map HUD that creates the buttons, pause, settings and instructions canvases from sibling
 * components on Start and then shows Normal. Each frame in which keys are active, Cancel switches
 * Normal to Pause and any other mode back to Normal. It does nothing while the selected object has
 * an open dropdown list.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HUDHandler_Map : HUD {
	// Use this for initialization
	void Start () {
        buttonsCanvas = GetComponent<ButtonsCanvas_Map>().CreateCanvas(this);
        pauseCanvas = GetComponent<PauseCanvas_Map>().CreateCanvas(this);
        settingsCanvas = GetComponent<SettingsMenu>().CreateCanvas(this);
        instructionsCanvas = GetComponent<SettingsMenu>().CreateInstructions();

        SetHUDMode(HUDMode.Normal);
    }
	
	// Update is called once per frame
	void Update () {
        if (!GameController.keysActive) {
            return;
        }

        if (Input.GetButtonDown("Cancel")) {
            // A child named "Dropdown List" under the selected object means a dropdown is
            // expanded, so Cancel is left to that dropdown.
            if (EventSystem.current.currentSelectedGameObject != null &&
                EventSystem.current.currentSelectedGameObject.transform.Find("Dropdown List") != null) { 
                return;
            }

            switch (hudMode) {
                case HUDMode.Normal:
                    SetHUDMode(HUDMode.Pause);
                    break;
                default:
                    SetHUDMode(HUDMode.Normal);
                    break;
            }
        }
    }
}
