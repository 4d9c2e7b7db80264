// Stand-in for the Unity engine: camera, box collider, sprites, animator, audio, materials and text assets.
using System;
using System.Collections.Generic;
namespace UnityEngine;

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

// An orthographic camera looking down +z. Main: the first active enabled one tagged "MainCamera".
public class Camera : Behaviour {
  public bool orthographic = true;
  public float orthographicSize = 5;
  public float aspect => (float)Screen.width / Screen.height;
  public static Camera main {
    get {
      foreach (GameObject g in Engine.objects)
        if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
      return null;
    }
  }
  /// <summary>
  /// The orthographic flag and any rotation are ignored, so points always map as for an unrotated
  /// orthographic camera; Unity instead projects through the perspective frustum when orthographic
  /// is off.
  /// </summary>
  public Vector3 ScreenToWorldPoint(Vector3 p) {
    float k = 2 * orthographicSize / Screen.height;
    return transform.position + new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, p.z);
  }
  public Ray ScreenPointToRay(Vector3 p) => new(ScreenToWorldPoint(new Vector3(p.x, p.y)), new Vector3(0, 0, 1));
}

public class Collider : Component {
  public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
}

public class BoxCollider : Collider {
  public Vector3 size = Vector3.one, center;
  // The ray against the world box: size times the scale, around the position.
  public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
    hitInfo = default;
    if (!gameObject.activeInHierarchy) return false;
    Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(center, s), h = Vector3.Scale(size, s) * 0.5f;
    float near = 0, far = maxDistance;
    for (int i = 0; i < 3; i++) {
      float o = ray.origin[i], d = ray.direction[i], lo = c[i] - Math.Abs(h[i]), hi = c[i] + Math.Abs(h[i]);
      if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
      float a = (lo - o) / d, b = (hi - o) / d;
      near = Math.Max(near, Math.Min(a, b));
      far = Math.Min(far, Math.Max(a, b));
      if (near > far) return false;
    }
    hitInfo = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = this };
    return true;
  }
}

public class Sprite : Object {
  public Rect rect = new(0, 0, 100, 100);
  internal Sprite() { }
  public Sprite(string name) { this.name = name; }
}

public class SpriteRenderer : Component {
  public Sprite sprite;
  public Color color = Color.white;
  public bool flipX, enabled = true;
}

public class AnimationClip : Object {
  public float length;
  internal AnimationClip() { }
  public AnimationClip(string name, float length) { this.name = name; this.length = length; }
}
public struct AnimatorStateInfo {
  internal string state;
  public bool IsName(string name) => state == name;
}
public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } }

// States are played by name; the current clip is the clip of that name. Before any Play the
// first clip's state is current.
public class Animator : Behaviour {
  public List<AnimationClip> clips = new();
  string state;
  internal string current => state ?? (clips.Count > 0 ? clips[0].name : null);
  /// <summary>
  /// Only the state name is kept; the layer and normalizedTime arguments are ignored here, whereas
  /// Unity starts the state on that layer at that normalized time.
  /// </summary>
  public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
  public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0) => state = stateName;
  public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new() { state = current };
  public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
    clips.Find(x => x.name == current) is AnimationClip c ? new[] { new AnimatorClipInfo { clip = c } } : new AnimatorClipInfo[0];
}

public class AudioClip : Object {
  public float length { get; }
  internal AudioClip() { length = 1; }
  public AudioClip(string name, float length) { this.name = name; this.length = length; }
}

// Plays in unscaled time while active and enabled: a clip that does not loop ends after its length.
public class AudioSource : Behaviour {
  public AudioClip clip;
  public float volume = 1, pitch = 1;
  public bool mute, loop;
  bool playing, paused;
  float start, pausedAt, shotEnd;
  internal AudioClip shot;
  static float Now => Time.unscaledTime;
  float Elapsed => paused ? pausedAt : Now - start;
  /// <summary>
  /// Pitch has no effect here: a clip ends after its length in unscaled seconds, whereas in Unity
  /// pitch speeds up or slows down playback.
  /// </summary>
  internal bool clipPlaying => isActiveAndEnabled && playing && !paused && clip != null && (loop || Elapsed < clip.length);
  internal bool shotPlaying => isActiveAndEnabled && Now < shotEnd;
  public bool isPlaying => clipPlaying || shotPlaying;
  public void Play() {
    if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source");
    else { playing = clip != null; paused = false; start = Now; }
  }
  public void Stop() { playing = paused = false; shotEnd = 0; }
  public void Pause() { if (playing && !paused) { pausedAt = Elapsed; paused = true; } }
  public void UnPause() { if (paused) { paused = false; start = Now - pausedAt; } }
  /// <summary>
  /// volumeScale is ignored in this stub, unlike Unity, which scales the shot's volume by it.
  /// </summary>
  public void PlayOneShot(AudioClip clip, float volumeScale = 1) {
    if (clip != null && isActiveAndEnabled) { shot = clip; shotEnd = Math.Max(shotEnd, Now + clip.length); }
  }
}

public class Material : Object {
  readonly Dictionary<string, float> floats = new();
  internal Material() { }
  public void SetFloat(string name, float value) => floats[name] = value;
  public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
}

public class RenderTexture : Object {
  public int width, height;
  public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
}

public static class Graphics {
  // No pixels in the stand-in: a blit only checks its material.
  public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { if (mat == null) throw new ArgumentNullException(nameof(mat)); }
  public static void Blit(RenderTexture source, RenderTexture dest) { }
}

public class TextAsset : Object {
  public string text { get; }
  public TextAsset(string text) { this.text = text; }
}
