/*
 * Builds the in-level button canvas, with pause and undo buttons, from a desktop or mobile prefab
 * parented under this object. CreateCanvas stores the HUD and buttons that the later steps use, so
 * it must run before any fade or undo flash. A level-finished event starts a per-frame fade of
 * both buttons; when the fade ends, the HUD is switched to Hidden. An undo-pressed event briefly
 * shows the undo button's pressed sprite. OnDestroy removes both event subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class ButtonsCanvas_Level : MonoBehaviour {

    [System.NonSerialized]
    private HUD hud;

    private GameObject canvas;
    private Button button_Pause;
    private Button button_Undo;
    private Sprite originalUndoSprite;

    /// <summary>
    /// Update runs FadeOut every frame while this flag is set.
    /// </summary>
    private bool isFading = false;
    /// <summary>
    /// Alpha of both buttons during the fade, going from 1 down to 0.
    /// </summary>
    private float inter = 1f;
    /// <summary>
    /// Alpha lost per second, so a full fade from 1 takes about 0.25 seconds.
    /// </summary>
    private float speed = 4f;
    private Coroutine undo_routine;

    public GameObject CreateCanvas(HUD hud) {
        this.hud = hud;

        GameObject prefab = null;
        if (DeviceChange.device == Device.Desktop) {
            prefab = Resources.Load<GameObject>("Prefabs/Canvases/ButtonsCanvas_Level_desktop");
        } else {
            prefab = Resources.Load<GameObject>("Prefabs/Canvases/ButtonsCanvas_Level_mobile");
        }

        canvas = GameObject.Instantiate(prefab, transform);

        button_Pause = canvas.transform.Find("Pause").GetComponent<Button>();
        button_Undo = canvas.transform.Find("Undo").GetComponent<Button>();
        // Kept so the undo flash can restore the normal look afterwards.
        originalUndoSprite = button_Undo.GetComponent<Image>().sprite;

        button_Pause.onClick.AddListener(GetComponent<PauseCanvas_Level>().PauseGame);
        // Reads the static HUD mode at click time and passes that value to UndoPressed.
        button_Undo.onClick.AddListener(() => { HUD.HUDMode cachedMode = HUD.hudMode; InputController.instance.UndoPressed(cachedMode); });

        EventsHandler.cbLevelFinished += DoFadeOut;
        EventsHandler.cb_HUD_UndoPressed += AutoPressUndoButton;

        //adjust canvas for when on a mobile device
        if(DeviceChange.device != Device.Desktop) {
            // Long side over short side in either orientation. For example, 2400x1080 in landscape
            // gives 2.22, which is above 2, so the layout is adjusted.
            float ratio = DeviceChange.currentOrientation == Orientation.Landscape ? (float)Screen.width / (float)Screen.height : (float)Screen.height / (float)Screen.width;
            if(ratio > 2f) {
                for(int i = 0; i < canvas.transform.childCount; i++) {
                    RectTransform rect = canvas.transform.GetChild(i).GetComponent<RectTransform>();
                    if(rect == null) {
                        continue;
                    }
                    // Sets each child's top offset to -80, moving its top edge 80 units below the
                    // anchor.
                    rect.offsetMax = new Vector2(rect.offsetMax.x, -80f);

                    //if the object has an image, scale it back to its original size
                    if(rect.GetComponent<Image>() != null) {
                        rect.GetComponent<Image>().SetNativeSize();
                    }
                }
            }
        }


        return canvas;
    }

    private void OnDestroy() {
        EventsHandler.cbLevelFinished -= DoFadeOut;
        EventsHandler.cb_HUD_UndoPressed -= AutoPressUndoButton;
    }

    void Update () {
        if (isFading) {
            FadeOut();
        }
    }

    public void DoFadeOut() {
        isFading = true;
    }

    public void FadeOut() {
        // Clamps at zero and clears the flag, so Hidden is requested once rather than every frame.
        if (inter <= 0f) {
            inter = 0f;
            isFading = false;
            hud.SetHUDMode(HUD.HUDMode.Hidden);
            return;
        }
        button_Pause.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, inter);
        button_Undo.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, inter);
        // At 60 fps this subtracts about 0.0167 * 4 = 0.067 per frame, so the fade ends after
        // roughly 15 frames.
        inter -= Time.deltaTime * speed;
    }

    public void AutoPressUndoButton() {
        // Stops a flash that is still running so that a quick second press restarts the full 0.15
        // second timing.
        if (undo_routine != null) {
            StopCoroutine(undo_routine);
        }

        undo_routine = StartCoroutine(AutoPressUndoButton_Coroutine());
    }

    public IEnumerator AutoPressUndoButton_Coroutine() {
        // Shows the button's pressed-state sprite for 0.15 seconds and then puts back the sprite
        // cached in CreateCanvas.
        button_Undo.GetComponent<Image>().sprite = button_Undo.spriteState.pressedSprite;
        yield return new WaitForSeconds(0.15f);
        button_Undo.GetComponent<Image>().sprite = originalUndoSprite;
    }

}
