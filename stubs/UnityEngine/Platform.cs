// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
namespace UnityEngine;

// A fixed step of 1/60 s per frame.
public static class Time {
  internal const float step = 1 / 60f;
  static double t, unscaled;
  public static float time => (float)t;
  public static float unscaledTime => (float)unscaled;
  public static float deltaTime { get; private set; }
  public static float fixedDeltaTime => step;
  public static float timeScale { get; set; } = 1;
  public static int frameCount { get; private set; }
  /// <summary>
  /// Each frame adds exactly 1/60 s, times timeScale, to time, so deltaTime is the same every
  /// frame; in Unity it follows the real time the frame took.
  /// </summary>
  internal static void Advance() { frameCount++; deltaTime = step * timeScale; t += deltaTime; unscaled += step; }
  internal static void Reset() { t = unscaled = deltaTime = frameCount = 0; timeScale = 1; }
}

public enum KeyCode {
  None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
  Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
  A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
  UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightShift = 303, LeftShift, RightControl, LeftControl,
  Mouse0 = 323, Mouse1, Mouse2
}

// What the player loop was told this frame; mouse buttons are the keys Mouse0..Mouse2.
public static class Input {
  static readonly HashSet<KeyCode> held = new(), down = new(), up = new(), auto = new();
  public static Vector3 mousePosition { get; internal set; }
  public static bool GetKey(KeyCode key) => held.Contains(key);
  public static bool GetKeyDown(KeyCode key) => down.Contains(key);
  public static bool GetKeyUp(KeyCode key) => up.Contains(key);
  public static bool anyKeyDown => down.Count > 0;
  /// <summary>
  /// Only Cancel, as Escape, and Submit, as Return, are set up here; Unity's default Input Manager
  /// also maps these buttons to other keys and to joystick buttons.
  /// </summary>
  public static bool GetButtonDown(string buttonName) => down.Contains(buttonName == "Cancel" ? KeyCode.Escape
    : buttonName == "Submit" ? KeyCode.Return : throw new ArgumentException("Input Button " + buttonName + " is not setup."));
  public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
  public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
  public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
  internal static void Press(KeyCode k, bool releaseNextFrame) { down.Add(k); held.Add(k); if (releaseNextFrame) auto.Add(k); }
  internal static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
  internal static void EndFrame() { down.Clear(); up.Clear(); foreach (KeyCode k in auto) Release(k); auto.Clear(); }
  internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); auto.Clear(); mousePosition = default; }
}

public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

public struct Resolution { public int width, height, refreshRate; }

public static class Screen {
  // Common modes (width, height, Hz); a monitor offers those up to its own size.
  static readonly int[] modes = { 640, 480, 60, 800, 600, 60, 1024, 768, 60, 1024, 768, 75, 1152, 864, 60, 1280, 720, 60, 1280, 800, 60,
    1280, 1024, 60, 1280, 1024, 75, 1366, 768, 60, 1440, 900, 60, 1600, 900, 60, 1680, 1050, 60, 1920, 1080, 60, 1920, 1080, 144,
    1920, 1200, 60, 2560, 1440, 60, 3840, 2160, 60 };
  static ScreenOrientation orient;
  public static int width { get; private set; } = 1920;
  public static int height { get; private set; } = 1080;
  public static bool fullScreen { get; set; } = true;
  public static float dpi { get; private set; } = 96;
  public static Resolution[] resolutions { get; private set; } = new Resolution[0];
  public static void SetResolution(int width, int height, bool fullscreen) { Size(width, height); fullScreen = fullscreen; }
  // On a phone, a portrait or landscape setting turns the screen when it does not fit it.
  public static ScreenOrientation orientation {
    get => orient;
    set {
      orient = value;
      if (Application.isMobilePlatform && value != ScreenOrientation.AutoRotation && value <= ScreenOrientation.PortraitUpsideDown != height > width) Size(height, width);
    }
  }
  internal static void Size(int w, int h) { width = w; height = h; }
  internal static void Init(int w, int h, bool mobile) {
    Size(w, h);
    dpi = mobile ? 400 : 96;
    fullScreen = true;
    orient = h > w ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
    resolutions = Enumerable.Range(0, modes.Length / 3).Select(i => new Resolution { width = modes[3 * i], height = modes[3 * i + 1], refreshRate = modes[3 * i + 2] })
      .Where(r => r.width <= w && r.height <= h).ToArray();
  }
}

public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

public static class Application {
  internal static readonly string defaultData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
  public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
  public static bool isMobilePlatform => platform is RuntimePlatform.Android or RuntimePlatform.IPhonePlayer;
  public static string dataPath { get; internal set; } = defaultData;
  public static string persistentDataPath { get; internal set; } = defaultData;
  /// <summary>
  /// Always true here, where Unity gives false in the editor outside play mode.
  /// </summary>
  public static bool isPlaying => true;
  /// <summary>
  /// Only prints the link to the player's output, where Unity opens it in the system's browser or
  /// handler.
  /// </summary>
  public static void OpenURL(string url) => Player.Print("open url: " + url);
  public static void Quit() => Player.quit = true;
}

public static class Debug {
  public static void Log(object message) => Console.Error.WriteLine(message);
  public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
  public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
  public static void LogException(Exception exception) => Console.Error.WriteLine("exception: " + exception);
}

// Strings kept in a JSON file under Application.persistentDataPath, written on each change.
public static class PlayerPrefs {
  static Dictionary<string, string> data;
  static string Path => System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
  static Dictionary<string, string> Data {
    get {
      try { return data ??= JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path)) ?? new(); }
      catch (Exception) { return data = new(); }
    }
  }
  internal static void Reload() => data = null;
  public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
  /// <summary>
  /// Each change writes the whole file at once, where Unity keeps changes in memory until Save or
  /// until the application quits.
  /// </summary>
  public static void SetString(string key, string value) { Data[key] = value; Save(); }
  public static bool HasKey(string key) => Data.ContainsKey(key);
  public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
  public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(Path, JsonSerializer.Serialize(Data)); }
}
