using UnityEngine;

/// <summary>
/// Any key or mouse press destroys the whole GameObject.
/// </summary>
public class DestroyOnClick : MonoBehaviour {

    // Update is called once per frame
    void Update ()
    {
        if (Input.anyKeyDown)
        {
            Destroy(gameObject);
        }
	}
}
