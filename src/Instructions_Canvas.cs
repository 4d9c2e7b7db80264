/*
 * On Start, localizes five instruction texts under Frame and records them. It also scales this
 * object for the current orientation and subscribes to orientation changes. OnDestroy unsubscribes
 * and removes the recorded texts from Localization's text map, so that map keeps no entries for
 * texts destroyed with this canvas.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class Instructions_Canvas : MonoBehaviour {
    /// <summary>
    /// The texts registered with Localization in Start, which are removed again in OnDestroy.
    /// </summary>
    List<TMP_Text> textsToDestroy = new List<TMP_Text>();

	// Use this for initialization
	void Start () {
        // Requires Frame to contain these five children; if any Find returns null, the chained
        // call fails.
        TMP_Text instructions = transform.Find("Frame").Find("Instructions_Text").GetComponentInChildren<TMP_Text>();
        TMP_Text move = transform.Find("Frame").Find("Move").GetComponentInChildren<TMP_Text>();
        TMP_Text undo = transform.Find("Frame").Find("Undo").GetComponentInChildren<TMP_Text>();
        TMP_Text portalInstructions = transform.Find("Frame").Find("Portals_Panel").GetComponentInChildren<TMP_Text>();
        TMP_Text animalInstructions = transform.Find("Frame").Find("Animals_Panel").GetComponentInChildren<TMP_Text>();

        Localization.instance.SetAndCacheText(instructions, "Instructions");
        Localization.instance.SetAndCacheText(move, "Move");
        Localization.instance.SetAndCacheText(undo, "Undo");
        Localization.instance.SetAndCacheText(portalInstructions, "Bring all animals to the portals");
        Localization.instance.SetAndCacheText(animalInstructions, "All animals move together");

        textsToDestroy.Add(instructions);
        textsToDestroy.Add(move);
        textsToDestroy.Add(undo);
        textsToDestroy.Add(portalInstructions);
        textsToDestroy.Add(animalInstructions);

        ScaleCanvas(DeviceChange.currentOrientation);
        EventsHandler.cbOrientationChanged += ScaleCanvas;
    }

    public void ScaleCanvas(Orientation orientation) {
        // Scales this game object itself, rather than a child canvas, with the given factors.
        Utilities.ScaleCanvasAccordingToResolution(orientation, gameObject, 0.8f, 0.8f, 0.8f, 1f, 0.8f, 0.8f);
    }

    private void OnDestroy() {
        EventsHandler.cbOrientationChanged -= ScaleCanvas;

        //Remove the unused Text objects from the Localization
        foreach(TMP_Text t in textsToDestroy) {
            // Removes only the entries that are still in the map.
            if(Localization.instance.textMap.ContainsKey(t)) {
                Localization.instance.textMap.Remove(t);
            }
        }
    }

}
