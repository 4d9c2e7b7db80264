/*
 * Runs the credits screen. Start localizes the three headings in each of the four layout objects,
 * then shows only the one matching the device and orientation, and re-picks it whenever the
 * orientation-changed event fires. Each pick collects the sprite renderers under the shown
 * layout's fox, buffalo and duck objects and tints them with the night colour. Any key press
 * leaves for the Menu scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class CreditsLoader : MonoBehaviour
{
    List<GameObject> animals;
    List<SpriteRenderer> animalsSR;
    [Tooltip("Make sure this is populated with the object from the scene")]
    public GameObject desktop;
    public GameObject mobile_portrait;
    public GameObject mobile_landscape;
    public GameObject iphoneX_portrait;

    GameObject currentBG;

    private void Start()
    {
        // The handler is removed again in OnDestroy, so the static event keeps no handler for this
        // component once it is gone.
        EventsHandler.cbOrientationChanged += ActivateAppropriateMenu;

        SetCreditsText(desktop);
        SetCreditsText(mobile_portrait);
        SetCreditsText(mobile_landscape);
        SetCreditsText(iphoneX_portrait);

        ActivateAppropriateMenu(DeviceChange.currentOrientation);
    }

    private void Update()
    {
        if (Input.anyKeyDown)
        {
            NavigationController.instance.GoToScene("Menu");
            // Destroying only this component stops Update from requesting the scene change again
            // on later frames, and it runs OnDestroy to unsubscribe.
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        EventsHandler.cbOrientationChanged -= ActivateAppropriateMenu;
    }

    void SetCreditsText(GameObject obj)
    {
        Localization.instance.SetAndCacheText(obj.transform.Find("TextCanvas_credits").Find("Programming").GetComponent<TMP_Text>(), "Programming");
        Localization.instance.SetAndCacheText(obj.transform.Find("TextCanvas_credits").Find("Game Design").GetComponent<TMP_Text>(), "Game Design");
        Localization.instance.SetAndCacheText(obj.transform.Find("TextCanvas_credits").Find("Art").GetComponent<TMP_Text>(), "Art");



    }

    void ActivateAppropriateMenu(Orientation orint)
    {
        // All four layouts are switched off first, so only the one chosen below stays active.
        desktop.SetActive(false);
        mobile_portrait.SetActive(false);
        mobile_landscape.SetActive(false);
        iphoneX_portrait.SetActive(false);

        switch (DeviceChange.device)
        {
            case Device.Desktop:
                desktop.SetActive(true);
                currentBG = desktop;
                break;

            case Device.Tablet:
            case Device.Phone:

                // This is the long side over the short side. In portrait, 1080x2400 gives
                // 2400/1080 ≈ 2.22, which is above 2 and selects iphoneX_portrait, while 1080x1920
                // gives 1.78 and selects mobile_portrait.
                float ratio = (DeviceChange.currentOrientation == Orientation.Landscape) ? ((float)Screen.width / (float)Screen.height) : ((float)Screen.height / (float)Screen.width);

                if (orint == Orientation.Landscape)
                {
                    mobile_landscape.SetActive(true);
                    currentBG = mobile_landscape;
                }
                else
                {
                    if (ratio > 2)
                    {
                        iphoneX_portrait.SetActive(true);
                        currentBG = iphoneX_portrait;
                    }
                    else
                    {
                        mobile_portrait.SetActive(true);
                        currentBG = mobile_portrait;
                    }
                }

                break;
        }

        //get the animals of the scene
        animals = new List<GameObject>();
        animals.Add(currentBG.transform.Find("foxMain").gameObject);
        animals.Add(currentBG.transform.Find("BuffaloMain").gameObject);
        animals.Add(currentBG.transform.Find("DuckMain").gameObject);

        // Both lists are rebuilt on each call, so renderers from a previously shown layout are
        // dropped before the tint is applied.
        animalsSR = new List<SpriteRenderer>();
        foreach (GameObject animal in animals)
        {
            animalsSR.AddRange(animal.GetComponentsInChildren<SpriteRenderer>());
        }

        animalsSR.ForEach(sr => sr.color = Constants.animalNightColor);
    }
}
