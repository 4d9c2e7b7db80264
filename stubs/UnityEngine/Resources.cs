// Stand-in for the Unity engine: Resources.Load/LoadAll from the Resources folder, and the prefab text form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
namespace UnityEngine;

// A TextAsset is any file, a GameObject a `.prefab` file, any other asset a blank placeholder named
// after its file; a missing path gives null. Loaded assets are kept.
public static class Resources {
  static readonly Dictionary<(Type, string), Object> cache = new();
  static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
  internal static void Reset() => cache.Clear();
  public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
  public static Object Load(string path, Type type) {
    path = path.Trim('/');
    if (cache.TryGetValue((type, path), out Object o) && o) return o;
    string dir = Path.Combine(Root, Path.GetDirectoryName(path)), n = Path.GetFileName(path);
    string file = !Directory.Exists(dir) ? null : Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == n)
      .OrderBy(f => f.EndsWith(".prefab") ? 0 : 1).ThenBy(f => f, StringComparer.Ordinal).FirstOrDefault();
    if (file == null) return null;
    bool prefab = file.EndsWith(".prefab");
    o = type == typeof(GameObject) || type == typeof(Object) && prefab ? (prefab ? Prefab.Parse(File.ReadAllText(file), path) : null)
      : type == typeof(TextAsset) || type == typeof(Object) ? new TextAsset(File.ReadAllText(file)) { name = n }
      : typeof(Component).IsAssignableFrom(type) ? null : Placeholder(type, n);
    return o == null ? null : cache[(type, path)] = o;
  }
  public static T[] LoadAll<T>(string path) where T : Object {
    string dir = Path.Combine(Root, path.Trim('/'));
    return !Directory.Exists(dir) ? new T[0] : Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
      .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/')).Distinct()
      .Select(p => Load(p, typeof(T)) as T).Where(o => o != null).OrderBy(o => o.name, StringComparer.Ordinal).ToArray();
  }
  internal static Object Placeholder(Type type, string name) {
    var o = (Object)Activator.CreateInstance(type, true);
    o.name = name;
    return o;
  }
}

// One object a line, two spaces of indent a level: `Name: Type, Type(field=value, field=value)`.
// The first line is the root; every object has a RectTransform. `GameObject(active=false, tag=T)`
// and `RectTransform(offsetMin=(x, y))` set the object and its transform; `a.b=v` sets a field of a
// struct field. Values: numbers, bools,
// enum names, strings ("quoted" if they hold commas; \n is a new line), vectors and colours as
// (a, b, ...), assets by Resources path or else a placeholder of that name. `#` starts a comment.
internal static class Prefab {
  static readonly Dictionary<string, Type> types = new();

  internal static GameObject Parse(string text, string path) {
    var stack = new List<GameObject>();
    int number = 0;
    try {
      foreach (string raw in text.Split('\n')) {
        number++;
        string line = raw.TrimEnd('\r'), body = line.TrimStart(' ');
        if (body.Length == 0 || body[0] == '#') continue;
        int depth = (line.Length - body.Length) / 2, colon = body.IndexOf(':');
        if (depth > stack.Count || depth == 0 && stack.Count > 0) throw new FormatException("bad indent");
        var go = new GameObject((colon < 0 ? body : body[..colon]).Trim(), false);
        go.AddComponent<RectTransform>();
        if (depth > 0) Engine.Reparent(go.transform, stack[depth - 1].transform, false);
        stack.RemoveRange(depth, stack.Count - depth);
        stack.Add(go);
        foreach (string spec in colon < 0 ? new List<string>() : Split(body[(colon + 1)..])) {
          int open = spec.IndexOf('(');
          string name = (open < 0 ? spec : spec[..open]).Trim();
          object target = name == "GameObject" ? go : name == "RectTransform" ? go.transform : go.AddComponent(FindType(name));
          if (open >= 0)
            foreach (string a in Split(spec[(open + 1)..spec.LastIndexOf(')')])) {
              int eq = a.IndexOf('=');
              if (eq < 0) throw new FormatException("expected field=value: " + a);
              Set(target, a[..eq].Trim(), a[(eq + 1)..].Trim());
            }
        }
      }
      return stack.Count > 0 ? stack[0] : throw new FormatException("empty prefab");
    } catch (Exception e) {
      Debug.LogError("Prefab " + path + " line " + number + ": " + e.Message);
      return null;
    }
  }

  // Splits at commas outside quotes and parentheses.
  static List<string> Split(string s) {
    var parts = new List<string>();
    int depth = 0, start = 0;
    bool quoted = false;
    for (int i = 0; i <= s.Length; i++) {
      char c = i < s.Length ? s[i] : ',';
      if (c == '"') quoted = !quoted;
      else if (!quoted && (c == '(' || c == ')')) depth += c == '(' ? 1 : -1;
      else if (!quoted && c == ',' && depth == 0) { if (s[start..i].Trim().Length > 0) parts.Add(s[start..i]); start = i + 1; }
    }
    return parts;
  }

  // Components by simple name: the stand-in first, then every loaded assembly, then "Game".
  static Type FindType(string name) {
    if (types.TryGetValue(name, out Type t)) return t;
    Type Find(Assembly a) { try { return a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); } catch (Exception) { return null; } }
    t = Find(typeof(Object).Assembly) ?? AppDomain.CurrentDomain.GetAssemblies().Select(Find).FirstOrDefault(x => x != null);
    if (t == null) try { t = Find(Assembly.Load("Game")); } catch (Exception) { }
    return types[name] = t ?? throw new TypeLoadException("no component type " + name);
  }

  static void Set(object target, string member, string value) {
    if (target is GameObject go && member == "active") { go.SetActive(bool.Parse(value)); return; }
    Type t = target.GetType();
    int dot = member.IndexOf('.');
    if (dot > 0) { FieldInfo sf = t.GetField(member[..dot]) ?? throw new MissingMemberException(t.Name, member); object sub = sf.GetValue(target); Set(sub, member[(dot + 1)..], value); sf.SetValue(target, sub); return; }
    FieldInfo f = t.GetField(member);
    PropertyInfo p = f == null ? t.GetProperty(member) : null;
    if (f == null && p?.CanWrite != true) throw new MissingMemberException(t.Name, member);
    object v = Value(value, f?.FieldType ?? p.PropertyType);
    if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
  }

  static object Value(string s, Type t) {
    if (s.Length >= 2 && s[0] == '"' && s[^1] == '"') s = s[1..^1].Replace("\\n", "\n");
    if (t == typeof(string)) return s;
    if (t.IsEnum) return Enum.Parse(t, s, true);
    if (t == typeof(bool)) return bool.Parse(s);
    if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(s, t) ?? Resources.Placeholder(t, s);
    float[] n = s.Trim('(', ')').Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
    float At(int i, float d) => i < n.Length ? n[i] : d;
    return t == typeof(Vector2) ? new Vector2(n[0], n[1]) : t == typeof(Vector3) ? new Vector3(n[0], n[1], At(2, 0))
      : t == typeof(Color) ? new Color(n[0], n[1], n[2], At(3, 1)) : throw new NotSupportedException("can't set a " + t.Name + " from text");
  }
}
