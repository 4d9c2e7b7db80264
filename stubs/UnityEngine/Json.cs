// Stand-in for the Unity engine: JsonUtility (public and [SerializeField] fields, never properties).
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
namespace UnityEngine;

public static class JsonUtility {
  static readonly JsonSerializerOptions compact = Options(false), pretty = Options(true);
  static JsonSerializerOptions Options(bool indented) => new() {
    WriteIndented = indented, AllowTrailingCommas = true, ReadCommentHandling = JsonCommentHandling.Skip,
    TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
  };
  // Objects keep only their serialized fields; enums stay numbers.
  static void FieldsOnly(JsonTypeInfo info) {
    if (info.Kind != JsonTypeInfoKind.Object) return;
    info.Properties.Clear();
    foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
      if (Engine.Kept(f, false)) {
        JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
        p.Get = f.GetValue;
        p.Set = f.SetValue;
        info.Properties.Add(p);
      }
    if (info.CreateObject == null && !info.Type.IsValueType && !info.Type.IsAbstract) info.CreateObject = () => Activator.CreateInstance(info.Type, true);
  }
  /// <summary>
  /// A bare array or list serializes as a JSON array here, unlike Unity's JsonUtility, which does
  /// not support an array as the top-level value.
  /// </summary>
  public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
  public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
  public static object FromJson(string json, Type type) => string.IsNullOrWhiteSpace(json) ? null : JsonSerializer.Deserialize(json, type, compact);
}
