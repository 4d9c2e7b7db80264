/*
 * Destroys its own game object in the frame the "Cancel" input button is pressed.
 */
using UnityEngine;

public class DestroyOnEscape : MonoBehaviour {

	private void Update () {
        if(Input.GetButtonDown("Cancel")) {
            Destroy(gameObject);
        }
	}

}
