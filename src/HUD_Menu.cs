using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu HUD. Cancel only leaves the settings screen.
/// </summary>
public class HUD_Menu : HUD {

    private void Start() {

        //an initial call to the settings to ensure that everything is set according to however the settings config for this scene is set
        if(SettingsMenu.settingsConfig != null) {
            // Applies the stored settings before the canvases read them.
            SettingsMenu.settingsConfig.InvokeSettings();
        }

        // On mobile this is null, so Normal mode shows no buttons.
        buttonsCanvas = GetComponent<ButtonsCanvas_Menu>().CreateCanvas(this);
        settingsCanvas = GetComponent<SettingsMenu>().CreateCanvas(this);
        instructionsCanvas = GetComponent<SettingsMenu>().CreateInstructions();

        SetHUDMode(HUD.HUDMode.Normal);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetButtonDown("Cancel")) {
            if(!GameController.keysActive) {
                return;
            }
            if (EventSystem.current.currentSelectedGameObject != null &&
                EventSystem.current.currentSelectedGameObject.transform.Find("Dropdown List") != null) {
                return;
            }

            if (hudMode == HUDMode.Settings) {
                SetHUDMode(HUDMode.Normal);
            }
        }
    }
}
