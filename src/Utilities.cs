/*
 * Static helpers with no shared state. They frame the main camera on a grid, gather components
 * down a hierarchy, make random rolls, toggle menu selection markers, open a store page chosen by
 * platform and pick canvas scaling by screen shape.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Utilities
{
    public static void AdjustOrtographicCamera(Grid grid)
    {
        if (grid == null)
            return;
        // Fits whichever is larger, the height or the width divided by the aspect ratio, then adds
        // half a unit above and below. For example, 10×6 at 16:9 gives 10 / 1.78 = 5.6, which is
        // less than 6, so the size is 6 / 2 + 0.5 = 3.5.
        float axis = grid.Width / Camera.main.aspect > grid.Height ? grid.Width / Camera.main.aspect : grid.Height;
        float z = 0;

        z = axis / 2f + 0.5f;
        Camera.main.orthographicSize = z;

        Camera.main.transform.position = new Vector3(grid.Width / 2f - 0.5f, grid.Height / 2f - 0.5f, -10);
    }
    public static void AdjustOrtographicCameraForEditor(Grid grid)
    {
        if (grid == null)
            return;
        // Uses the longer side plus 2 units of margin; for example, 10×6 gives 10 / 2 + 2 = 7.
        float axis = grid.Width > grid.Height ? grid.Width : grid.Height;
        Camera.main.orthographicSize = (axis / 2f) + 2;
        Camera.main.transform.position = new Vector3(grid.Width / 2f - 0.5f, grid.Height / 2f - 0.5f, -10);
    }
    public static void GetAllComponentsInObject<T>(GameObject obj, List<T> componentList)
    {
        T component = obj.GetComponent<T>();
        if (component != null)
            componentList.Add(component);
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GetAllComponentsInObject(obj.transform.GetChild(i).gameObject, componentList);
        }
    }

    public static bool RollDie(float chance)
    {
        // Unity's float Random.Range includes both ends. So a chance of 1 or more always succeeds,
        // and a chance of 0 succeeds only on a roll of exactly 0.
        float randomValue = Random.Range(0, 1f);
        if (randomValue <= chance)
            return true;
        return false;
    }

    /// <summary>
    /// Hides every marker and resets the left inset of the sibling Text under each non-arrow marker
    /// whose parent's name contains "Text". It then shows obj's marker when isSelected and indents
    /// that Text by 70. If obj is not in the map, all markers stay hidden.
    /// </summary>
    public static void SetSelectedText(Dictionary<GameObject, GameObject> map, GameObject obj,bool isSelected)
    {
        foreach (GameObject o in map.Values)
        {
            o.SetActive(false);
            if (o.transform.parent.name.Contains("Text") && !o.name.Contains("Arrow"))
            {
                o.transform.parent.Find("Text").GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            }
        }

        if (map.ContainsKey(obj))
        {
            map[obj].SetActive(isSelected);
            if (map[obj].transform.parent.name.Contains("Text") && !map[obj].name.Contains("Arrow"))
            {
                map[obj].transform.parent.Find("Text").GetComponent<RectTransform>().offsetMin = new Vector2(isSelected ? 70 : 0, 0);
            }
        }
    }

    public static void OpenGameInStore()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer: Application.OpenURL("https://itunes.apple.com/app/woodways/id0000000000"); break;
            case RuntimePlatform.Android: Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.Woodways"); break;
            default: Application.OpenURL("https://studio.example/woodways"); break;
        }
    }

    public static void ScaleCanvasAccordingToResolution(Orientation orientation, GameObject canvas, float lowLandscape, float lowPortrait, float middleLandscape, float middlePortrait, float highLandscape,float highPortrait)
    {
        if (DeviceChange.device == Device.Desktop)
            return;
        if (canvas == null)
            return;
        CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();
        if (canvasScaler == null)
            return;
        // The ratio is width over height in landscape and height over width in portrait. For
        // example, 2436×1125 in landscape gives 2.17 and picks the high values, 1920×1080 gives
        // 1.78 and picks middle, and 1024×768 gives 1.33 and picks low.
        float ratio = orientation == Orientation.Landscape ? (float)Screen.width / Screen.height : (float)Screen.height / Screen.width;
        if (ratio > 2f)
        {
            if (orientation == Orientation.Landscape)
                canvasScaler.matchWidthOrHeight = highLandscape;
            else
                canvasScaler.matchWidthOrHeight = highPortrait;
        }
        else if (ratio > 1.55f)
        {
            if (orientation == Orientation.Landscape)
                canvasScaler.matchWidthOrHeight = middleLandscape;
            else
                canvasScaler.matchWidthOrHeight = middlePortrait;
        }
        else
        {
            if (orientation == Orientation.Landscape)
                canvasScaler.matchWidthOrHeight = lowLandscape;
            else
                canvasScaler.matchWidthOrHeight = lowPortrait;
        }
    }
}
