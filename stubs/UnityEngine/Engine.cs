// Stand-in for the Unity engine: the object registry, messages, the frame, coroutines, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
namespace UnityEngine;

internal static class Engine {
  internal static readonly List<GameObject> objects = new();
  internal static readonly List<MonoBehaviour> behaviours = new(), startQueue = new();
  internal static readonly List<Coroutine> routines = new();
  internal static readonly List<Object> destroyQueue = new();
  static readonly Dictionary<(Type, string), MethodInfo> methods = new();
  static readonly RenderTexture src = new(0, 0, 0), dst = new(0, 0, 0);
  const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

  // Unity's messages, found by name (private ones too); exceptions are logged like Unity does.
  internal static object Call(MonoBehaviour b, string msg, params object[] args) {
    Type t = b.GetType();
    if (!methods.TryGetValue((t, msg), out MethodInfo m))
      for (Type x = t; m == null && x != typeof(MonoBehaviour); x = x.BaseType)
        methods[(t, msg)] = m = x.GetMethods(All).FirstOrDefault(i => i.Name == msg && i.GetParameters().Length == args.Length);
    try { return m?.Invoke(b, args); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
  }

  internal static Component Add(GameObject go, Type t) {
    if (t.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(t) != null) {
      Debug.LogWarning("Can't add a second " + t.Name + " to " + go.name);
      return null;
    }
    foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
      foreach (Type rt in r.types) if (rt != null && go.GetComponent(rt) == null) Add(go, rt);
    if (typeof(Transform).IsAssignableFrom(t)) {
      if (t == typeof(RectTransform) && !(go.transform is RectTransform)) {   // replaces the Transform
        Transform old = go.transform;
        var r = new RectTransform { gameObject = go, localPosition = old.localPosition, localScale = old.localScale, up = old.up };
        if (old.up != null) old.up.kids[old.up.kids.IndexOf(old)] = r;
        foreach (Transform k in old.kids) { k.up = r; r.kids.Add(k); }
        go.comps[0] = r;
        old.destroyed = true;
      }
      return t.IsInstanceOfType(go.transform) ? go.transform : null;
    }
    var c = (Component)Activator.CreateInstance(t, true);
    c.gameObject = go;
    go.comps.Add(c);
    if (go.inScene && c is MonoBehaviour m) { behaviours.Add(m); if (go.activeInHierarchy) Wake(m); }
    return c;
  }

  static void Wake(MonoBehaviour m) {
    if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
    if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy && !m.live) {
      m.live = true;
      if (!m.started && !m.queued) { m.queued = true; startQueue.Add(m); }
      Call(m, "OnEnable");
    }
  }
  static void Disable(MonoBehaviour m) { if (m.live) { m.live = false; Call(m, "OnDisable"); } }
  internal static void EnabledChanged(MonoBehaviour m) {
    if (m.gameObject.inScene && m.gameObject.activeInHierarchy) { if (m.enabled) Wake(m); else Disable(m); }
  }

  internal static void SetActive(GameObject go, bool value) {
    if (go.self == value) return;
    bool was = go.activeInHierarchy;
    go.self = value;
    Changed(go, was);
  }
  static void Changed(GameObject go, bool was) {
    if (go.inScene && !go.destroyed && go.activeInHierarchy != was) Activate(go, !was);
  }
  // Awake/OnEnable or OnDisable (coroutines stop) down the subtree of active objects.
  static void Activate(GameObject go, bool on) {
    foreach (MonoBehaviour m in go.comps.OfType<MonoBehaviour>().ToArray())
      if (!on) { Disable(m); m.StopAllCoroutines(); } else if (!m.destroyed && go.activeInHierarchy) Wake(m);
    foreach (Transform k in go.transform.kids.ToArray()) if (k.gameObject.self) Activate(k.gameObject, on);
  }

  internal static void Reparent(Transform t, Transform np, bool stays) {
    for (Transform x = np; x != null; x = x.up) if (x == t) { Debug.LogError("Can't parent " + t.name + " to itself"); return; }
    bool was = t.gameObject.activeInHierarchy;
    Vector3 pos = t.position, scale = t.lossyScale;
    t.up?.kids.Remove(t);
    t.up = np;
    np?.kids.Add(t);
    if (stays) { t.position = pos; t.localScale = np == null ? scale : Transform.Div(scale, np.lossyScale); }
    Changed(t.gameObject, was);
  }

  // OnDisable, then OnDestroy (if awoken), then the object and its subtree equal null.
  internal static void DestroyNow(Object o) {
    if (!o) return;
    if (o is Transform) { Debug.LogError("Destroying the Transform of " + o.name + " is not permitted"); return; }
    var all = new List<GameObject>();
    if (o is GameObject go) Tree(go, all);
    var comps = o is Component c ? new List<Component> { c } : all.SelectMany(g => g.comps).ToList();
    var mbs = comps.OfType<MonoBehaviour>().ToList();
    foreach (MonoBehaviour m in mbs) { Disable(m); m.StopAllCoroutines(); }
    foreach (MonoBehaviour m in mbs) if (m.awoken && !m.destroyed) Call(m, "OnDestroy");
    if (o is GameObject g0) g0.transform.up?.kids.Remove(g0.transform);
    (o as Component)?.gameObject.comps.Remove((Component)o);
    foreach (GameObject g in all) { g.destroyed = true; objects.Remove(g); }
    foreach (Component x in comps) { x.destroyed = true; if (x is MonoBehaviour m) behaviours.Remove(m); }
    o.destroyed = true;
  }
  static void Tree(GameObject g, List<GameObject> all) { all.Add(g); foreach (Transform k in g.transform.kids) Tree(k.gameObject, all); }

  // Copies the hierarchy, its components and their serialized fields; references into the
  // copied hierarchy point to the copies. Awake/OnEnable run once all is built.
  internal static T Clone<T>(T original, Transform parent, bool stays) where T : Object {
    GameObject src = original as GameObject ?? (original as Component)?.gameObject ?? throw new ArgumentException("Instantiate: not a GameObject or Component");
    var map = new Dictionary<Object, Object>();
    GameObject go = Copy(src, map);
    go.name = src.name + "(Clone)";
    foreach (var kv in map) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
    Reparent(go.transform, parent, stays);
    Register(go);
    if (go.activeInHierarchy) Activate(go, true);
    return (T)map[original];
  }
  static GameObject Copy(GameObject s, Dictionary<Object, Object> map) {
    var g = new GameObject(s.name, false) { tag = s.tag, self = s.self };
    map[s] = g;
    if (s.transform is RectTransform sr) g.comps[0] = new RectTransform { gameObject = g, offsetMin = sr.offsetMin, offsetMax = sr.offsetMax };
    g.transform.localPosition = s.transform.localPosition;
    g.transform.localScale = s.transform.localScale;
    map[s.transform] = g.transform;
    foreach (Component c in s.comps.Skip(1)) {
      var n = (Component)Activator.CreateInstance(c.GetType(), true);
      n.gameObject = g;
      g.comps.Add(n);
      map[c] = n;
      if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
    }
    foreach (Transform k in s.transform.kids) {
      Transform kt = Copy(k.gameObject, map).transform;
      kt.up = g.transform;
      g.transform.kids.Add(kt);
    }
    return g;
  }
  static void Register(GameObject g) {
    g.inScene = true;
    objects.Add(g);
    behaviours.AddRange(g.comps.OfType<MonoBehaviour>());
    foreach (Transform k in g.transform.kids) Register(k.gameObject);
  }
  static void CopyFields(object s, object d, Dictionary<Object, Object> map) {
    for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
      foreach (FieldInfo f in t.GetFields(All)) if (Kept(f, t.Assembly == typeof(Object).Assembly)) f.SetValue(d, CopyValue(f.GetValue(s), map));
  }
  static object CopyValue(object v, Dictionary<Object, Object> map) {
    switch (v) {
      case null or string: return v;
      case Object o: return map.TryGetValue(o, out Object r) ? r : o;
      case Array a:
        Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
        for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
        return na;
      case IList l:
        var nl = (IList)Activator.CreateInstance(v.GetType());
        foreach (object x in l) nl.Add(CopyValue(x, map));
        return nl;
    }
    if (v.GetType().IsValueType) return v;
    object n = Activator.CreateInstance(v.GetType(), true);
    CopyFields(v, n, map);
    return n;
  }

  // Serialized fields (Instantiate, JsonUtility): public or [SerializeField], of a storable type;
  // `all` adds the private state of the stand-in's own classes.
  internal static bool Kept(FieldInfo f, bool all) =>
    !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
    && (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Storable(f.FieldType);
  static bool Storable(Type t) =>
    t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && !t.IsGenericType
    || (t.IsArray ? Storable(t.GetElementType())
      : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0])
      : t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly));

  internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e) {
    if (e == null) return null;
    if (m.gameObject.inScene && !m.gameObject.activeInHierarchy) {
      Debug.LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
      return null;
    }
    var c = new Coroutine { owner = m };
    c.stack.Push(e);
    m.routines.Add(c);
    routines.Add(c);
    Step(c);
    return c;
  }
  // Runs a coroutine to its next yield; a yielded IEnumerator runs nested. An exception ends it.
  static void Step(Coroutine c) {
    while (!c.done) {
      IEnumerator top = c.stack.Peek();
      bool more = false;
      try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); while (c.stack.Count > 1) c.stack.Pop(); }
      if (!more) {
        c.stack.Pop();
        if (c.stack.Count == 0) { c.done = true; c.owner.routines.Remove(c); }
      } else if (top.Current is IEnumerator nested) c.stack.Push(nested);
      else {
        c.wait = top.Current;
        c.frame = Time.frameCount;
        if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        return;
      }
    }
  }
  /// <summary>
  /// WaitForFixedUpdate, null and any other yield value all resume on the next frame's first pass,
  /// since no fixed step exists here; Unity resumes WaitForFixedUpdate after its physics step.
  /// </summary>
  static void RunRoutines(bool endOfFrame) {
    foreach (Coroutine c in routines.ToArray()) {
      if (c.owner.destroyed) c.done = true;
      object w = c.wait;
      bool ready = w is WaitForEndOfFrame ? endOfFrame : !endOfFrame && (w is Coroutine o ? o.done : w is AsyncOperation a ? a.isDone
        : Time.frameCount > c.frame && (!(w is WaitForSeconds) || Time.time >= c.until - 1e-4f));
      if (!c.done && ready) Step(c);
    }
    routines.RemoveAll(c => c.done);
  }

  // One frame: scene activation, Start, Update, coroutines, rendering, end of frame, destroys.
  internal static void Frame() {
    Time.Advance();
    SceneManager.Step();
    while (startQueue.Count > 0) {
      MonoBehaviour[] q = startQueue.ToArray();
      startQueue.Clear();
      foreach (MonoBehaviour m in q) {
        m.queued = false;
        if (m.destroyed || m.started || !m.isActiveAndEnabled || Doomed(m)) continue;
        m.started = true;
        if (Call(m, "Start") is IEnumerator e) StartRoutine(m, e);
      }
    }
    foreach (MonoBehaviour m in behaviours.ToArray()) if (m.started && !m.destroyed && m.isActiveAndEnabled) Call(m, "Update");
    RunRoutines(false);
    if (Camera.main is Camera cam)
      foreach (MonoBehaviour m in cam.gameObject.comps.OfType<MonoBehaviour>().ToArray()) if (m.isActiveAndEnabled) Call(m, "OnRenderImage", src, dst);
    RunRoutines(true);
    while (destroyQueue.Count > 0) {
      Object[] q = destroyQueue.ToArray();
      destroyQueue.Clear();
      foreach (Object o in q) DestroyNow(o);
    }
    Input.EndFrame();
  }

  // Like Unity, no Start for what Destroy was called on (e.g. a duplicate singleton in its Awake).
  static bool Doomed(Component c) {
    for (Transform t = c.transform; t != null; t = t.up) if (destroyQueue.Contains(t.gameObject)) return true;
    return destroyQueue.Contains(c);
  }

  // Destroys every object at once (kept ones too) and forgets all engine state.
  internal static void Reset() {
    foreach (GameObject g in objects.Where(g => g.transform.up == null).ToArray()) DestroyNow(g);
    objects.Clear(); behaviours.Clear(); routines.Clear(); startQueue.Clear(); destroyQueue.Clear();
  }
}
