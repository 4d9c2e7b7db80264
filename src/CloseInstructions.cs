/*
 * On any key press, waits 0.1 seconds, then returns the assigned HUD to Normal and unpauses the
 * game. Nothing happens if no HUD is set.
 */
using UnityEngine;
using System.Collections;

public class CloseInstructions : MonoBehaviour {
    
    //used for updating the UI in the scene
    public HUD hud;

    private void Update() {
        if(Input.anyKeyDown) {
            StartCoroutine(Close());
        }
    }

    private IEnumerator Close() {
        if(hud != null) {
            yield return new WaitForSeconds(0.1f);
            hud.SetHUDMode(HUD.HUDMode.Normal);
            EventsHandler.PauseGame(false);
        }
    }

}
