/*
 * Holds shared static values: z depths for layering sprites, a night tint colour for animals, and
 * a list of width/height resolution pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Constants
{
    /// <summary>
    /// A more negative z sits nearer the camera at z -10. So characters draw above markers, markers
    /// above tile decor, and decor above tiles.
    /// </summary>
    public static float char_z = -2f;
    public static float tile_z = -0.01f;
    public static float tileDecor_z = -0.02f;
    public static float marker_z = -0.04f;

    public static Color32 animalNightColor = new Color32(75, 101, 154, 255);

    /// <summary>
    /// Entries are in ascending width, and equal widths are in ascending height. The first entry is
    /// taller than it is wide.
    /// </summary>
    public static List<SupportedResolution> resolutions = new List<SupportedResolution>()
    {
        new SupportedResolution(576,768),
        new SupportedResolution(800,600),
        new SupportedResolution(1024,768),
        new SupportedResolution(1200,900),
        new SupportedResolution(1280,800),
        new SupportedResolution(1280,1024),
        new SupportedResolution(1360,768),
        new SupportedResolution(1366,696),
        new SupportedResolution(1366,768),
        new SupportedResolution(1440,900),
        new SupportedResolution(1536,864),
        new SupportedResolution(1600,900),
        new SupportedResolution(1680,1050),
        new SupportedResolution(1920,1080),
        new SupportedResolution(2560,1080),
        new SupportedResolution(2560,1440),
        new SupportedResolution(2880,1800),
        new SupportedResolution(3840,2160),
    };
}

public struct SupportedResolution
{
    public int width;
    public int height;

    public SupportedResolution(int width, int height)
    {
        this.width = width;
        this.height = height;
    }
}
