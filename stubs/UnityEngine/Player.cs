// Stand-in for the Unity engine: the player loop, standing in for the screen, keyboard, mouse and speakers.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace UnityEngine;

public static class Player {
  public static Func<string> status;
  public static bool quit { get; internal set; }
  static readonly StringBuilder output = new();
  internal static void Print(string line) => output.Append(line).Append('\n');

  // Options: --scene NAME, --platform P, --screen WxH, --data DIR. Resets all engine state,
  // builds the start scene at once and runs one frame.
  public static void Start(string[] args, string defaultScene) {
    string scene = defaultScene, data = Application.defaultData;
    var platform = RuntimePlatform.LinuxPlayer;
    int[] size = null;
    for (int i = 0; i + 1 < args.Length; i++)
      switch (args[i]) {
        case "--scene": scene = args[++i]; break;
        case "--platform": platform = Enum.Parse<RuntimePlatform>(args[++i], true); break;
        case "--screen": size = args[++i].Split('x', 'X').Select(int.Parse).ToArray(); break;
        case "--data": data = args[++i]; break;
      }
    Engine.Reset(); SceneManager.Reset(); Resources.Reset(); Time.Reset(); Input.Reset();
    Application.platform = platform;
    bool mobile = Application.isMobilePlatform;
    size ??= mobile ? new[] { 1080, 1920 } : new[] { 1920, 1080 };
    Screen.Init(size[0], size[1], mobile);
    Application.dataPath = Application.persistentDataPath = Path.GetFullPath(data);
    Directory.CreateDirectory(data);
    PlayerPrefs.Reload();
    EventSystem.current = null;
    EventSystem.pointerOverUI = quit = false;
    SceneManager.Build(scene);
    Engine.Frame();
    Console.Write(output);
    output.Clear();
  }

  public static int Run(string[] args, string defaultScene) {
    Start(args, defaultScene);
    for (string line; !quit && (line = Console.ReadLine()) != null; Console.Out.Flush()) Console.Write(Execute(line));
    return 0;
  }

  public static string Execute(string command) {
    string line = command.Trim();
    int sp = line.IndexOf(' ');
    try { if (line.Length > 0) Do(sp < 0 ? line : line[..sp], sp < 0 ? "" : line[(sp + 1)..].Trim()); }
    catch (Exception e) { Print("error: " + e.Message); }
    string result = output.ToString();
    output.Clear();
    return result;
  }

  static void Do(string cmd, string rest) {
    switch (cmd) {
      case "wait":
        // Time passes only as frames: wait 0.5 runs RoundToInt(0.5 / (1/60)) = 30 frames at once,
        // where a Unity player runs frames as real time goes by.
        for (int i = Mathf.RoundToInt(Number(rest) / Time.step); i > 0 && !quit; i--) Engine.Frame();
        return;
      case "key":
        if (!Enum.TryParse(rest, true, out KeyCode key) || !Enum.IsDefined(key)) throw new ArgumentException("unknown key: " + rest);
        Input.Press(key, true);
        break;
      case "click": Click(rest); return;
      case "select": Events().SetSelectedGameObject(Find<Selectable>(rest)); return;
      case "set":
        int last = rest.LastIndexOf(' ');
        string v = rest[(last + 1)..];
        GameObject go = Find<Selectable>(last < 0 ? "" : rest[..last]);
        if (go.GetComponent<DropdownBase>() is DropdownBase d) d.value = int.Parse(v);
        else if (go.GetComponent<Slider>() is Slider s) s.value = Number(v);
        else if (go.GetComponent<Toggle>() is Toggle t) t.isOn = bool.Parse(v);
        else throw new ArgumentException(go.name + " is not a dropdown, slider or toggle");
        break;
      case "open":
        GameObject dd = Find<DropdownBase>(rest);
        Events().SetSelectedGameObject(dd);
        dd.GetComponent<DropdownBase>().Show();
        return;
      case "mouse": float[] p = Numbers(rest, 2); Input.mousePosition = new Vector3(p[0], p[1]); break;
      case "press": Input.Press(KeyCode.Mouse0 + (int)Numbers(rest, 1)[0], false); break;
      case "release": Input.Release(KeyCode.Mouse0 + (int)Numbers(rest, 1)[0]); break;
      case "resize": float[] r = Numbers(rest, 2); Screen.Size((int)r[0], (int)r[1]); break;
      case "screen": Show(); return;
      case "quit": quit = true; return;
      default: Print("error: unknown command: " + cmd); return;
    }
    Engine.Frame();
  }

  static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
  static float[] Numbers(string s, int count) {
    float[] n = s.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
    return n.Length == count ? n : throw new ArgumentException("expected " + count + " number(s)");
  }
  static EventSystem Events() => EventSystem.current ?? throw new InvalidOperationException("no EventSystem");
  static GameObject Find<T>(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<T>() != null)
    ?? throw new ArgumentException("no active " + typeof(T).Name + " named '" + name + "'");

  // A click acts on the named Button or Toggle unless the EventSystem is off or missing; the
  // pointer is over the UI while it acts and during the frame that follows.
  static void Click(string name) {
    GameObject go = Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null))
      ?? throw new ArgumentException("no active button or toggle named '" + name + "'");
    EventSystem es = EventSystem.current;
    EventSystem.pointerOverUI = true;
    try {
      if (es != null && es.isActiveAndEnabled)
        try {
          es.SetSelectedGameObject(go);
          // The click reaches the named object with no raycast, so mousePosition and any object
          // covering the button play no part, unlike Unity, where a click acts on what lies under
          // the pointer.
          EventSystem.Press(go);
        } catch (Exception e) { Debug.LogException(e); }
      Engine.Frame();
    } finally { EventSystem.pointerOverUI = false; }
  }

  static string N(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
  static string V(Vector3 v) => "(" + N(v.x) + ", " + N(v.y) + ")";
  static string C(Color c) => c != Color.white ? " color (" + string.Join(", ", new[] { c.r, c.g, c.b, c.a }.Select(N)) + ")" : "";

  static void Show() {
    Print("scene: " + SceneManager.GetActiveScene().name);
    Print("display: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : ""));
    foreach (string l in (status?.Invoke() ?? "").Split('\n')) if (l.Trim().Length > 0) Print(l.TrimEnd('\r'));
    if (Camera.main is Camera cam) Print("camera: " + V(cam.transform.position) + " size " + N(cam.orthographicSize));
    GameObject sel = EventSystem.current?.currentSelectedGameObject;
    foreach (GameObject root in Engine.objects.Where(g => g.transform.up == null).ToArray()) Walk(root, sel);
  }

  // Active objects in hierarchy order; the focused one is marked with '>'.
  static void Walk(GameObject g, GameObject sel) {
    if (!g.activeInHierarchy) return;
    string mark = g == sel ? "> " : "";
    foreach (Component c in g.comps) {
      string line = c switch {
        TMP_Text t when t.enabled => "text: " + (t.text ?? "").Replace("\n", "\\n"),
        Button => mark + "button: " + g.name,
        Toggle t => mark + "toggle: " + g.name + " = " + (t.isOn ? "on" : "off"),
        Slider s => mark + "slider: " + g.name + " = " + N(s.value),
        DropdownBase d => mark + "dropdown: " + g.name + " [" + string.Join(" | ", d.options.Select(o => o.text)) + "] = " + d.value,
        SpriteRenderer r when r.enabled && r.sprite != null => "sprite: " + r.sprite.name + " at " + V(r.transform.position) + (r.flipX ? " flipX" : "") + C(r.color),
        Image i when i.enabled => "image: " + g.name + (i.sprite != null ? " sprite " + i.sprite.name : "") + C(i.color),
        Animator a when a.enabled && a.current != null => "animator: " + g.name + " = " + a.current,
        AudioSource s => "audio: " + g.name + " = " + (s.clip != null ? s.clip.name : "none") + (s.clipPlaying ? " playing" : " stopped")
          + " volume " + N(s.volume) + (s.mute ? " muted" : "") + (s.shotPlaying ? " oneshot " + s.shot.name : ""),
        _ => null,
      };
      if (line != null) Print(line);
    }
    foreach (Transform k in g.transform.kids.ToArray()) Walk(k.gameObject, sel);
  }
}
