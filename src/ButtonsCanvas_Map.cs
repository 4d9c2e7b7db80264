/*
 * Builds the map screen's button canvas from a desktop or mobile prefab. It has a pause button
 * that switches the HUD to Pause and a buy button that opens the store, and the buy label is
 * localized. On mobile screens whose long-to-short ratio is above 2, each child is moved down.
 * Children with a Simple image are resized to native size, and children without an image get a
 * fixed size. The instance is returned so the HUD can toggle it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ButtonsCanvas_Map : MonoBehaviour {

    private GameObject canvas;
    private Button button_Pause;
    private Button button_buyGame;

    public GameObject CreateCanvas(HUD hud) {

        GameObject prefab = null;
        if (DeviceChange.device == Device.Desktop) {
            prefab = Resources.Load<GameObject>("Prefabs/Canvases/ButtonsCanvas_Map_desktop");
        } else {
            prefab = Resources.Load<GameObject>("Prefabs/Canvases/ButtonsCanvas_Map_mobile");
        }

        canvas = GameObject.Instantiate(prefab, transform);

        button_Pause = canvas.transform.Find("Pause").GetComponent<Button>();
        // The Button is looked up on Buy_Game or its children, so it may sit on a nested object.
        button_buyGame = canvas.transform.Find("Buy_Game").GetComponentInChildren<Button>();

        button_Pause.onClick.AddListener(() => { hud.SetHUDMode(HUD.HUDMode.Pause); });
        button_buyGame.onClick.AddListener(Utilities.OpenGameInStore);
        Localization.instance.SetAndCacheText(canvas.transform.Find("Buy_Game").GetComponentInChildren<TMP_Text>(), "Buy Full Game");

        //adjust canvas for when on a mobile device
        if (DeviceChange.device != Device.Desktop) {
            float ratio = DeviceChange.currentOrientation == Orientation.Landscape ? (float)Screen.width / (float)Screen.height : (float)Screen.height / (float)Screen.width;
            if (ratio > 2f) {
                for (int i = 0; i < canvas.transform.childCount; i++) {
                    RectTransform rect = canvas.transform.GetChild(i).GetComponent<RectTransform>();
                    if (rect == null) {
                        continue;
                    }
                    rect.offsetMax = new Vector2(rect.offsetMax.x, -80f);

                    //if the object has an image, scale it back to its original size
                    Image image = rect.GetComponent<Image>();
                    // Only Simple-type images are reset to native size. Sliced or tiled images
                    // match neither branch and keep only the -80 offset.
                    if (image != null && (image.type == Image.Type.Simple)) {
                        rect.GetComponent<Image>().SetNativeSize();
                    } else if(image == null) {
                        // For children without an image, this replaces the -80 offset set above
                        // with -60 and forces a size of 500 by 60.
                        rect.offsetMax = new Vector2(rect.offsetMax.x, -60f);
                        rect.sizeDelta = new Vector2(500f, 60f);
                    }
                }
            }
        }


        return canvas;
    }

}
