using UnityEngine;

/// <summary>
/// Tells the device kind and watches the screen turn, raising cbOrientationChanged when it does.
/// Kept across scenes; it sits before the other managers so they read the device it sets.
/// </summary>
public class DeviceChange : MonoBehaviour
{
    public static Device device = Device.Desktop;
    public static Orientation currentOrientation = Orientation.Landscape;

    // Screens at least this many inches on the short side count as tablets.
    public float tabletMinInches = 5f;

    public static DeviceChange instance = null;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        device = Device.Desktop;
        if (Application.isMobilePlatform)
        {
            float shortSideInches = Mathf.Min(Screen.width, Screen.height) / Screen.dpi;
            device = Screen.dpi > 0 && shortSideInches >= tabletMinInches ? Device.Tablet : Device.Phone;
        }
        currentOrientation = GetOrientation();

        SettingsMenu.settingsConfig = SettingsConfiguration.Load();
    }

    void Update()
    {
        Orientation orientation = GetOrientation();
        if (orientation != currentOrientation)
        {
            currentOrientation = orientation;
            if (EventsHandler.cbOrientationChanged != null)
                EventsHandler.cbOrientationChanged(orientation);
        }
    }

    static Orientation GetOrientation()
    {
        return Screen.width >= Screen.height ? Orientation.Landscape : Orientation.Portrait;
    }
}
