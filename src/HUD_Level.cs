/*
 * Level HUD that creates the four canvases from the level components and shows Normal at start.
 * Cancel is ignored while keys are inactive, during a clear or death process, or while a dropdown
 * list is open. Otherwise, from Normal or Hidden it pauses through PauseCanvas_Level, and from
 * Pause, Settings or Instructions it resumes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HUD_Level : HUD {

	// Use this for initialization
	void Start () {
        buttonsCanvas = GetComponent<ButtonsCanvas_Level>().CreateCanvas(this);
        pauseCanvas = GetComponent<PauseCanvas_Level>().CreateCanvas(this);
        settingsCanvas = GetComponent<SettingsMenu>().CreateCanvas(this);
        instructionsCanvas = GetComponent<SettingsMenu>().CreateInstructions();

        SetHUDMode(HUDMode.Normal);
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetButtonDown("Cancel")) {
            if(!GameController.keysActive || EventsHandler.clearProcessUnderway || EventsHandler.deathProcessUnderway) {
                return;
            }

            if(EventSystem.current.currentSelectedGameObject != null &&
                EventSystem.current.currentSelectedGameObject.transform.Find("Dropdown List") != null) {
                return;
            }

            // PauseGame and ResumeGame already request Pause or Normal, so the call below asks for
            // the same mode a second time.
            HUDMode newMode = HUDMode.Pause;
            switch (hudMode) {
                case HUDMode.Normal:
                case HUDMode.Hidden:
                    GetComponent<PauseCanvas_Level>().PauseGame();
                    break;
                case HUDMode.Pause:
                case HUDMode.Settings:
                case HUDMode.Instructions:
                    newMode = HUDMode.Normal;
                    GetComponent<PauseCanvas_Level>().ResumeGame();
                    break;
            }

            SetHUDMode(newMode);
        }
	}
}
