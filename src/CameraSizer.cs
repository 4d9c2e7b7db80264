/*
 * On phones and tablets, sets the main camera's orthographic size from the current orientation and
 * again on each orientation change: 12 in portrait, 9.4 otherwise. On desktop the size is left
 * unchanged.
 */
using UnityEngine;

public class CameraSizer : MonoBehaviour
{
	void Start ()
	{
        switch (DeviceChange.device)
        {
            case Device.Phone:
            case Device.Tablet:
                {
                    OnOrientationChange(DeviceChange.currentOrientation);
                    EventsHandler.cbOrientationChanged += OnOrientationChange;
                }
                break;
        }
    }

    void OnDestroy()
    {
        EventsHandler.cbOrientationChanged -= OnOrientationChange;
    }
	
    public void OnOrientationChange(Orientation orint)
    {
        Camera.main.orthographicSize = orint == Orientation.Portrait ? 12 : 9.4f;
    }
}
