// Stand-in for the Unity engine: scenes built in code by registered builders, loaded asynchronously.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine.SceneManagement;

public struct Scene { public string name { get; internal set; } }

public static class SceneManager {
  static readonly Dictionary<string, Action> builders = new();
  static readonly List<AsyncOperation> loads = new();
  static string active = "";
  public static void RegisterScene(string name, Action build) => builders[name] = build;
  public static Scene GetActiveScene() => new() { name = active };
  public static AsyncOperation LoadSceneAsync(string name) {
    if (builders.ContainsKey(name)) { loads.Add(new AsyncOperation { scene = name }); return loads[^1]; }
    Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
    return null;
  }
  // Each frame the first load's progress rises to 0.9 and waits there until activation is
  // allowed; then every root not kept by DontDestroyOnLoad goes and the new scene is built.
  internal static void Step() {
    if (loads.Count == 0) return;
    AsyncOperation op = loads[0];
    if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.15f);
    else if (op.allowSceneActivation) {
      loads.RemoveAt(0);
      foreach (GameObject g in Engine.objects.Where(g => g.transform.up == null && !g.keep).ToArray()) Engine.DestroyNow(g);
      Build(op.scene);
      op.progress = 1;
      op.isDone = true;
    }
  }
  internal static void Build(string name) {
    active = name;
    if (!builders.TryGetValue(name, out Action build)) Debug.LogError("No scene named '" + name + "'");
    else try { build(); } catch (Exception e) { Debug.LogException(e); }
  }
  internal static void Reset() { loads.Clear(); active = ""; }
}
