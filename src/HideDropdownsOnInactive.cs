/*
 * When this object is disabled, destroys the open "Dropdown List" child under every Dropdown in
 * its hierarchy, including inactive ones, so the list no longer exists when the object is enabled
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideDropdownsOnInactive : MonoBehaviour {
    
	void OnDisable () {
        Dropdown[] dropdowns = GetComponentsInChildren<Dropdown>(true);
        // GetComponentsInChildren yields an empty array when there are no dropdowns, and the loop
        // then does nothing.
        if(dropdowns == null) {
            return;
        }
        
        foreach(Dropdown dd in dropdowns) {
            Transform ddList = dd.transform.Find("Dropdown List");
            if(ddList != null) {
                Destroy(ddList.gameObject);
            }
        }
	}
	
}
