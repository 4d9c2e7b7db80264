// Stand-in for the Unity engine: objects, game objects, components, transforms, behaviours, yields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine;

public class Object {
  string objName = "";
  internal bool destroyed;
  public virtual string name { get => objName; set => objName = value; }
  // Like Unity: a destroyed object equals null.
  public static bool operator ==(Object a, Object b) {
    bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
    return an || bn ? an && bn : ReferenceEquals(a, b);
  }
  public static bool operator !=(Object a, Object b) => !(a == b);
  public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
  public override bool Equals(object o) => ReferenceEquals(this, o);
  public override int GetHashCode() => base.GetHashCode();
  public override string ToString() => name + " (" + GetType().Name + ")";
  public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object => Engine.Clone(original, parent, worldPositionStays);
  public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
  public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
  public static void DontDestroyOnLoad(Object target) {
    GameObject go = target as GameObject ?? (target as Component)?.gameObject;
    // A child target marks its root as kept here, whereas Unity keeps only root objects and warns
    // when given a child.
    if (go) go.transform.root.gameObject.keep = true;
  }
  public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
  public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().ToArray();
}

public sealed class GameObject : Object {
  internal readonly List<Component> comps = new();
  internal bool inScene, keep, self = true;
  /// <summary>
  /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is not
  /// defined in the project.
  /// </summary>
  public string tag { get; set; } = "Untagged";
  public GameObject(string name = "New Game Object") : this(name, true) { }
  internal GameObject(string name, bool scene) {
    this.name = name;
    comps.Add(new Transform { gameObject = this });
    if (scene) { inScene = true; Engine.objects.Add(this); }
  }
  public Transform transform => (Transform)comps[0];
  public bool activeSelf => self;
  public bool activeInHierarchy => self && (transform.up == null || transform.up.gameObject.activeInHierarchy);
  public void SetActive(bool value) => Engine.SetActive(this, value);
  public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
  public Component AddComponent(Type type) => Engine.Add(this, type);
  public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
  public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
  public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
  public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
  // Unity's order: the object, then each child's subtree; inactive ones only when asked.
  public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
    !includeInactive && !activeInHierarchy ? new T[0]
    : comps.OfType<T>().Concat(transform.kids.SelectMany(k => k.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
}

public class Component : Object {
  public GameObject gameObject { get; internal set; }
  public Transform transform => gameObject.transform;
  public override string name { get => gameObject.name; set => gameObject.name = value; }
  public string tag { get => gameObject.tag; set => gameObject.tag = value; }
  public T GetComponent<T>() => gameObject.GetComponent<T>();
  public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
  public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
}

// No rotation: world position = parent world position + local position times the parent's scale.
public class Transform : Component {
  internal Transform up;
  internal readonly List<Transform> kids = new();
  public Vector3 localPosition { get; set; }
  public Vector3 localScale { get; set; } = Vector3.one;
  public Transform parent { get => up; set => SetParent(value); }
  public Transform root => up == null ? this : up.root;
  public int childCount => kids.Count;
  public Transform GetChild(int index) => kids[index];
  public Vector3 lossyScale => up == null ? localScale : Vector3.Scale(up.lossyScale, localScale);
  public Vector3 position {
    get => up == null ? localPosition : up.position + Vector3.Scale(localPosition, up.lossyScale);
    set => localPosition = up == null ? value : Div(value - up.position, up.lossyScale);
  }
  internal static Vector3 Div(Vector3 a, Vector3 b) => new(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
  public void SetParent(Transform parent, bool worldPositionStays = true) => Engine.Reparent(this, parent, worldPositionStays);
  // A name or a path "a/b" among direct children, inactive ones too.
  public Transform Find(string n) {
    Transform t = this;
    foreach (string part in n.Split('/')) if ((t = t.kids.FirstOrDefault(k => k.name == part)) == null) return null;
    return t;
  }
}

// Stretched over its parent: rect = parent's rect grown by offsetMin/offsetMax; a root's is the screen.
public sealed class RectTransform : Transform {
  public Vector2 offsetMin { get; set; }
  public Vector2 offsetMax { get; set; }
  public Vector2 sizeDelta {
    get => offsetMax - offsetMin;
    // The change is split evenly between both offsets, as for a pivot at the centre; Unity splits
    // it according to the pivot.
    set { Vector2 d = (value - sizeDelta) * 0.5f; offsetMin -= d; offsetMax += d; }
  }
  public Rect rect {
    get {
      // This rect is in screen coordinates, built up from the root, whereas Unity's rect is local
      // and measured from the pivot.
      if (!(up is RectTransform p)) return new Rect(0, 0, Screen.width, Screen.height);
      Rect r = p.rect;
      return new Rect(r.x + offsetMin.x, r.y + offsetMin.y, r.width - offsetMin.x + offsetMax.x, r.height - offsetMin.y + offsetMax.y);
    }
  }
}

public class Behaviour : Component {
  bool on = true;
  public bool enabled { get => on; set { if (on != value) { on = value; if (this is MonoBehaviour m) Engine.EnabledChanged(m); } } }
  public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour {
  internal bool awoken, started, live, queued;
  internal readonly List<Coroutine> routines = new();
  public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
  public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
  public void StopAllCoroutines() { foreach (Coroutine c in routines) c.done = true; routines.Clear(); }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute {
  public Type[] types;
  public RequireComponent(Type t0, Type t1 = null, Type t2 = null) { types = new[] { t0, t1, t2 }; }
}
public sealed class DisallowMultipleComponent : Attribute { }
public sealed class ExecuteInEditMode : Attribute { }
public sealed class SerializeField : Attribute { }
public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForFixedUpdate : YieldInstruction { }
public sealed class Coroutine : YieldInstruction {
  internal MonoBehaviour owner;
  internal readonly Stack<IEnumerator> stack = new();
  internal object wait;
  internal float until;
  internal int frame;
  internal bool done;
}
public class AsyncOperation : YieldInstruction {
  internal string scene;
  public float progress { get; internal set; }
  public bool isDone { get; internal set; }
  public bool allowSceneActivation { get; set; } = true;
}
