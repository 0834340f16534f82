// Stand-in for Unity's physics (BoxCollider, Collision, Physics.Raycast), Camera, rendering
// (Renderer, Material, Light, Sprite, Font, Shader, ParticleSystem, GUI), audio (AudioSource,
// AudioClip, AudioSettings, AudioLowPassFilter), Animator, Animation and Terrain. No device is
// touched: each keeps the state the scripts set and read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;
        public bool Overlaps(Bounds o) =>
            min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Bounds Bounds => default;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box stays aligned to the world axes and keeps its set size; Unity's BoxCollider also
        /// turns with the object's rotation and grows with its scale.
        /// </summary>
        internal override Bounds Bounds
        {
            get
            {
                Vector3 c = transform.position + center, h = size / 2;
                return new Bounds { min = c - h, max = c + h };
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        internal Collision(Collider other) { collider = other; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        // Slab test against every active collider's box; the nearest hit wins.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Loop.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled))
            {
                var b = c.Bounds;
                float near = float.MinValue, far = float.MaxValue;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                    float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                    float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) { near = t1; axis = i; }
                    far = Math.Min(far, t2);
                    miss = near > far;
                }
                if (miss || far < 0 || axis < 0 || near < 0 || near >= best) continue;
                best = near;
                float s = -Math.Sign(axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z);
                hit = new RaycastHit
                {
                    point = ray.origin + ray.direction * near, distance = near, collider = c,
                    normal = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0)
                };
            }
            return best < float.MaxValue;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Loop.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 p)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * tan * aspect, (p.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        internal bool Sees(Vector3 point)
        {
            var local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            if (local.z <= 0) return false;
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            return Math.Abs(local.y / local.z) <= tan && Math.Abs(local.x / local.z) <= tan * aspect;
        }
    }

    public class Material
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0;
        public void SetColor(string name, Color value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : default;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };
        /// <summary>
        /// Hands back the shared material in the array; Unity's Renderer.material makes a copy for
        /// this renderer on first use and returns that.
        /// </summary>
        public Material material { get => materials[0]; set => materials[0] = value; }
        /// <summary>
        /// Only the transform's position is tested, and only against the main camera; Unity counts
        /// the renderer's whole bounds and any camera, the Scene view included.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy && Camera.main != null && Camera.main.Sees(transform.position);
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour { }

    public class ParticleSystem : Component { }

    /// <summary>Named blank placeholders for art assets.</summary>
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class Font : Object { public Font(string name) { this.name = name; } }
    public class Shader : Object { public Shader(string name) { this.name = name; } }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Position and style are ignored; only the text is recorded in Loop.Labels.
        /// </summary>
        public static void Label(Rect position, string text) => Loop.Labels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => Loop.Labels.Add(text);
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public static class AudioSettings
    {
        public static double dspTime => Loop.realTime;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake;
        double start = double.MaxValue, end = double.MinValue;
        readonly List<(AudioClip clip, double end)> shots = new List<(AudioClip, double)>();

        bool MainPlaying => AudioSettings.dspTime >= start && (loop || AudioSettings.dspTime < end);
        public bool isPlaying => enabled && gameObject.activeInHierarchy && (MainPlaying || shots.Any(s => s.end > AudioSettings.dspTime));

        /// <summary>Names of the clips sounding now.</summary>
        public IEnumerable<string> Sounding => !isPlaying ? Enumerable.Empty<string>() :
            (MainPlaying && clip != null ? new[] { clip.name } : new string[0])
            .Concat(shots.Where(s => s.end > AudioSettings.dspTime).Select(s => s.clip.name));

        public void Play() => PlayScheduled(AudioSettings.dspTime);
        public void PlayScheduled(double time)
        {
            if (clip == null) return;
            start = time;
            // The end time comes from the clip length alone, so pitch does not change how long the
            // clip plays, unlike in Unity.
            end = time + clip.length;
        }
        public void Stop() { start = double.MaxValue; shots.Clear(); }
        public void PlayOneShot(AudioClip shot) => PlayOneShot(shot, 1);
        public void PlayOneShot(AudioClip shot, float volumeScale)
        {
            if (shot == null) return;
            shots.RemoveAll(s => s.end <= AudioSettings.dspTime);
            shots.Add((shot, AudioSettings.dspTime + shot.length));
        }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        /// <summary>
        /// The flag stays set until SetBool clears it; in Unity a trigger resets itself once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;
    }

    public class Animation : Behaviour
    {
        /// <summary>How long the clip runs, in seconds.</summary>
        public float length = 1;
        float startedAt = float.MinValue;
        public void Play() => startedAt = Time.time;
        public bool isPlaying => Time.time < startedAt + length;
    }

    public class TerrainData
    {
        public Vector3 size;
        public int alphamapWidth, alphamapHeight, alphamapLayers;
        float[,,] alphamaps;

        public TerrainData(Vector3 size, int resolution, int layers)
        {
            this.size = size;
            alphamapWidth = alphamapHeight = resolution;
            alphamapLayers = layers;
            alphamaps = new float[resolution, resolution, layers];
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var result = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamapLayers; l++) result[j, i, l] = alphamaps[y + j, x + i, l];
            return result;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < alphamapLayers; l++) alphamaps[y + j, x + i, l] = map[j, i, l];
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public static Terrain[] activeTerrains => Loop.Live().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Terrain>()).Where(t => t.enabled).ToArray();
    }
}
