/*
 * Base HUD that holds a static current mode and up to four canvases, which subclasses fill in.
 * SetHUDMode defers the switch to the end of the frame through a coroutine. At that point it
 * records the mode, deactivates every canvas and activates only the one that matches the mode.
 * Hidden has no matching canvas, so all four stay off. Canvases left null are skipped.
 */
using UnityEngine;
using System.Collections;

public class HUD : MonoBehaviour {

    public enum HUDMode { Normal, Pause, Settings, Hidden, Instructions };
    /// <summary>
    /// Static, so every HUD subclass and outside code such as the undo click share one current
    /// mode.
    /// </summary>
    public static HUDMode hudMode = HUDMode.Normal;

    protected GameObject buttonsCanvas;
    protected GameObject pauseCanvas;
    protected GameObject settingsCanvas;
    protected GameObject instructionsCanvas;

    public void SetHUDMode(HUDMode mode) {
        StartCoroutine(SetHUDMode_Delayed(mode));
    }

    private IEnumerator SetHUDMode_Delayed(HUDMode mode) {
        // The mode field changes only after this wait, so code that reads hudMode later in the
        // same frame still sees the previous mode.
        yield return new WaitForEndOfFrame();

        hudMode = mode;

        if (buttonsCanvas != null) {
            buttonsCanvas.SetActive(false);
        }
        if (pauseCanvas != null) {
            pauseCanvas.SetActive(false);
        }
        if (settingsCanvas != null) {
            settingsCanvas.SetActive(false);
        }
        if (instructionsCanvas != null) {
            instructionsCanvas.SetActive(false);
        }

        // Hidden has no case, so every canvas remains deactivated.
        switch(mode) {
            case HUDMode.Normal:
                if (buttonsCanvas != null) {
                    buttonsCanvas.SetActive(true);
                }
                break;
            case HUDMode.Pause:
                if (pauseCanvas != null) {
                    pauseCanvas.SetActive(true);
                }
                break;
            case HUDMode.Settings:
                if (settingsCanvas != null) {
                    settingsCanvas.SetActive(true);
                }
                break;
            case HUDMode.Instructions:
                if(instructionsCanvas != null) {
                    instructionsCanvas.SetActive(true);
                }
                break;
        }
    }
}
