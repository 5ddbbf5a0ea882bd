// Stand-in for the Unity engine (not Unity's code): values, time, input, preferences, logging and the
// plain components that keep the state they are given (no rendering, no sound, no physics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 MoveTowards(Vector3 depuis, Vector3 vers, float pas)
        {
            Vector3 ecart = vers - depuis;
            float d = ecart.magnitude;
            return d <= pas || d == 0 ? vers : depuis + ecart * (pas / d);
        }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion Euler(float ex, float ey, float ez)
        {
            Quaternion Axe(float angle, float ax, float ay, float az)
            {
                double r = angle * Math.PI / 360.0;
                float s = (float)Math.Sin(r);
                return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(r));
            }
            return Axe(ey, 0, 1, 0) * Axe(ex, 1, 0, 0) * Axe(ez, 0, 0, 1);
        }

        public static Quaternion Euler(Vector3 v) { return Euler(v.x, v.y, v.z); }
        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            Quaternion q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }

        public static Color Lerp(Color x, Color y, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeField : Attribute { }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float secondes;
        public WaitForSeconds(float seconds) { secondes = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool isDone;
        public float progress;
        public bool allowSceneActivation = true;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        public static float time;
    }

    public static class Application
    {
        /// <summary>
        /// The frame rate defaults to 30 here, where Unity's default is -1, so Boucle's simulated
        /// frame lasts 1/30 s times Time.timeScale.
        /// </summary>
        public static int targetFrameRate = 30;
        public static bool quitRequested;
        /// <summary>
        /// Quit only raises this flag, while Unity's Quit ends the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    /// <summary>
    /// Only two keys exist here, and Escape's value is 1, not Unity's 27, so a key code stored as a
    /// number does not match Unity's.
    /// </summary>
    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Boucle.touches.Contains(key); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> valeurs = new Dictionary<string, object>();
        public static bool HasKey(string key) { return valeurs.ContainsKey(key); }
        /// <summary>
        /// Values live in memory only and vanish when the process ends, unlike Unity, which saves
        /// them to disk.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return valeurs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { valeurs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return valeurs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { valeurs[key] = value; }
        public static void DeleteAll() { valeurs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Random
    {
        static System.Random alea = new System.Random();
        public static void InitState(int seed) { alea = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : alea.Next(min, max); }
        /// <summary>
        /// The result never reaches max, whereas Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)alea.NextDouble() * (max - min); }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Collider : Component { }
    public class NetworkView : Component { }
    public class Camera : Behaviour { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> booleens = new Dictionary<string, bool>();
        /// <summary>The triggers set so far (there is no animation to consume them).</summary>
        public readonly List<string> triggers = new List<string>();
        public void SetBool(string nom, bool valeur) { booleens[nom] = valeur; }
        public bool GetBool(string nom) { return booleens.TryGetValue(nom, out bool v) && v; }
        public void SetTrigger(string nom) { triggers.Add(nom); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// IsAlive is false as soon as Stop is called here, while in Unity it stays true as long as
        /// emitted particles are still alive.
        /// </summary>
        public bool IsAlive() { return isPlaying; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public AudioClip lastOneShot;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c, float volume = 1f) { lastOneShot = c; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Color> couleurs = new Dictionary<string, Color>();
        public void SetColor(string nom, Color c) { couleurs[nom] = c; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public Material[] materials = { new Material() };
        public bool isVisible = true;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    /// <summary>Walks its transform straight to its destination at its speed while enabled (no path finding).</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 but;
        bool aUnBut;
        /// <summary>
        /// Speed defaults to 8 here, while Unity's agent defaults to 3.5. With no acceleration, the
        /// agent moves at full speed from its first frame.
        /// </summary>
        public float speed = 8f;
        public Vector3 destination { get { return but; } set { but = value; aUnBut = true; } }

        void Update()
        {
            if (aUnBut) transform.position = Vector3.MoveTowards(transform.position, but, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine
{
    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
    }
}
