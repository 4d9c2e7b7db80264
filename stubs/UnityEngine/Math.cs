// Stand-in for the Unity engine: vectors, colours, rects, rays, planes, Mathf and Random.
using System;
namespace UnityEngine;
#pragma warning disable CS0660, CS0661 // == is Unity's approximate one; Equals stays the field-wise default

public struct Vector2 {
  public float x, y;
  public Vector2(float x, float y) { this.x = x; this.y = y; }
  public static Vector2 zero => default;
  public static Vector2 one => new(1, 1);
  public float magnitude => ((Vector3)this).magnitude;
  public Vector2 normalized => ((Vector3)this).normalized;
  public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
  public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
  public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
  public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
  public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
  public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
  public static Vector2 operator *(float d, Vector2 a) => a * d;
  public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
  public static bool operator ==(Vector2 a, Vector2 b) => ((Vector3)(a - b)).sqrMagnitude < 1e-10f;
  public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
  public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
  public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public struct Vector3 {
  public float x, y, z;
  public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
  public static Vector3 zero => default;
  public static Vector3 one => new(1, 1, 1);
  /// <summary>
  /// Any index other than 0 or 1 gives z here, whereas Unity throws for an index outside 0 to 2.
  /// </summary>
  public float this[int i] => i == 0 ? x : i == 1 ? y : z;
  public float sqrMagnitude => x * x + y * y + z * z;
  public float magnitude => MathF.Sqrt(sqrMagnitude);
  public Vector3 normalized => Normalize(this);
  public static Vector3 Normalize(Vector3 v) => v.magnitude > 1e-5f ? v / v.magnitude : zero;
  public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
  public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
  public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
  public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
  public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
  public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
  public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
  public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
  public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
  public static Vector3 operator *(float d, Vector3 a) => a * d;
  public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
  // Like Unity: equal when closer than 1e-5.
  public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
  public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
}

public struct Color {
  public float r, g, b, a;
  public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
  public static Color white => new(1, 1, 1);
  public static Color black => new(0, 0, 0);
  public static Color red => new(1, 0, 0);
  public static Color clear => new(0, 0, 0, 0);
  /// <summary>
  /// Colours compare exactly, field by field, in this stub; Unity's Color equality is approximate,
  /// as for Vector4.
  /// </summary>
  public static bool operator ==(Color x, Color y) => x.Equals(y);
  public static bool operator !=(Color x, Color y) => !x.Equals(y);
}

public struct Color32 {
  public byte r, g, b, a;
  public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
  public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
  public static implicit operator Color32(Color c) => new(B(c.r), B(c.g), B(c.b), B(c.a));
  static byte B(float f) => (byte)MathF.Round(Mathf.Clamp01(f) * 255);
}

public struct Rect {
  public float x, y, width, height;
  public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct Ray {
  public Vector3 origin, direction;
  public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
  public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Plane {
  public Vector3 normal;
  public float distance;
  public Plane(Vector3 a, Vector3 b, Vector3 c) { normal = Vector3.Cross(b - a, c - a).normalized; distance = -Vector3.Dot(normal, a); }
}

public struct RaycastHit { public Vector3 point; public float distance; public Collider collider; }

public static class Mathf {
  public static int RoundToInt(float f) => (int)Math.Round(f);
  public static float Round(float f) => MathF.Round(f);
  public static int FloorToInt(float f) => (int)MathF.Floor(f);
  public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
  public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
  public static float Clamp01(float v) => Clamp(v, 0, 1);
  public static float Sign(float f) => f >= 0 ? 1 : -1;
  public static float Abs(float f) => Math.Abs(f);
  public static int Abs(int i) => Math.Abs(i);
  public static float Min(float a, float b) => Math.Min(a, b);
  public static int Min(int a, int b) => Math.Min(a, b);
  public static float Max(float a, float b) => Math.Max(a, b);
  public static int Max(int a, int b) => Math.Max(a, b);
  public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
  public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1.1e-44f);
}

public static class Random {
  static System.Random rng = new();
  /// <summary>
  /// A seed selects System.Random's sequence, so the numbers drawn for a given seed differ from
  /// those of Unity's own generator.
  /// </summary>
  public static void InitState(int seed) => rng = new System.Random(seed);
  public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
  public static float Range(float min, float max) => min + rng.Next(0, (1 << 24) + 1) / (float)(1 << 24) * (max - min);   // max included
  public static float value => Range(0f, 1f);
}
