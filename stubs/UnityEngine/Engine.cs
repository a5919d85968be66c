// Stand-in for Unity's engine services (Time, Application, Screen, QualitySettings, Debug,
// Resources, Social) and for its renderer, audio, animation and physics parts, which keep state
// only: no picture, no sound, no physics engine beyond trigger detection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Fixed at one sixtieth of a second; in Unity it is the measured time of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return 1f / 60f; } }
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Advance()
        {
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = 0f;
            deltaTime = unscaledDeltaTime;
        }

        static Time() { Reset(); }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataPath;
        static NetworkReachability? reachability;

        /// <summary>A folder in the user's home unless a host or test sets another.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pipefall");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// Always Android here, whatever machine runs the code; Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>From the machine's network interfaces unless a host or test sets it.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                if (reachability.HasValue) return reachability.Value;
                bool up = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
            set { reachability = value; }
        }

    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static bool fullScreen = true;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        /// <summary>
        /// Takes effect at once here; Unity applies a resolution change only at the end of the
        /// frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class QualitySettings
    {
        static int level = 1;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>
    /// Reads Resources/ beside the running assembly: text assets from .txt, ScriptableObjects and
    /// prefabs from .json. A prefab is an asset: not in the scene until instantiated.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            Object found;
            if (!cache.TryGetValue(key, out found))
            {
                string json = Path.Combine(root, path + ".json"), txt = Path.Combine(root, path + ".txt");
                if (typeof(T) == typeof(TextAsset) && File.Exists(txt)) found = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(txt) };
                else if (File.Exists(json) && typeof(T) == typeof(GameObject)) found = BuildPrefab(JObject.Parse(File.ReadAllText(json)));
                else if (File.Exists(json) && typeof(ScriptableObject).IsAssignableFrom(typeof(T))) found = JObject.Parse(File.ReadAllText(json)).ToObject<T>();
                if (found != null && found.name == string.Empty) found.name = Path.GetFileName(path);
                cache[key] = found;
            }
            return found as T;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string dir = Path.Combine(root, folder);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(folder + "/" + Path.GetFileNameWithoutExtension(f))).Where(o => o != null).ToArray();
        }

        static GameObject BuildPrefab(JObject data)
        {
            StandIn.buildingAsset = true;
            try { return BuildNode(data, null); }
            finally { StandIn.buildingAsset = false; }
        }

        static Vector3 Vec(JToken t, Vector3 fallback)
        {
            return t == null ? fallback : new Vector3((float)t[0], (float)t[1], t.Count() > 2 ? (float)t[2] : 0f);
        }

        static GameObject BuildNode(JObject data, Transform parent)
        {
            var go = new GameObject((string)data["name"] ?? "GameObject");
            go.tag = (string)data["tag"] ?? go.tag;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vec(data["position"], Vector3.zero);
            go.transform.localScale = Vec(data["scale"], Vector3.one);
            go.transform.localEulerAngles = Vec(data["rotation"], Vector3.zero);
            if (data["active"] != null && !(bool)data["active"]) go.SetActive(false);
            foreach (JObject c in data["components"] ?? new JArray())
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)c["type"])).FirstOrDefault(t => t != null)
                    ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("UnityEngine." + c["type"]) ?? a.GetType("UnityEngine.UI." + c["type"])).First(t => t != null);
                var comp = go.GetComponent(type) ?? go.AddComponent(type);
                foreach (var p in c.Properties().Where(p => p.Name != "type"))
                {
                    var f = type.GetField(p.Name);
                    if (f.FieldType == typeof(Vector3)) f.SetValue(comp, Vec(p.Value, Vector3.zero));
                    // A component field names a component type on the same object.
                    else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(comp, go.GetComponent(f.FieldType));
                    else f.SetValue(comp, p.Value.ToObject(f.FieldType));
                }
            }
            foreach (JObject child in data["children"] ?? new JArray()) BuildNode(child, go.transform);
            return go;
        }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        /// <summary>
        /// Does nothing, so the texture holds no pixels; Unity copies them from the active render
        /// target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;
        /// <summary>
        /// Draws nothing; in Unity this renders the camera's view into targetTexture.
        /// </summary>
        public void Render() { }

        /// <summary>Perspective projection from the camera's transform, field of view and Screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x * f / aspect / local.z + 1) * Screen.width / 2, (local.y * f / local.z + 1) * Screen.height / 2, local.z);
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        /// <summary>
        /// A trigger stays true here until Rebind clears it; Unity resets a trigger once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void Rebind() { parameters.Clear(); }
    }

    public class ParticleSystem : Component
    {
        Gradient trailColor;
        float rate, simulation = 1f;

        public struct TrailModule
        {
            internal ParticleSystem ps;
            public Gradient colorOverLifetime { get { return ps.trailColor; } set { ps.trailColor = value; } }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public float rateOverTime { get { return ps.rate; } set { ps.rate = value; } }
        }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float simulationSpeed { get { return ps.simulation; } set { ps.simulation = value; } }
        }

        public TrailModule trails { get { return new TrailModule { ps = this }; } }
        public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
        public MainModule main { get { return new MainModule { ps = this }; } }
    }

    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even with loop off; in Unity it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; time = 0f; }
    }

    public class Rigidbody : Component { }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        internal override bool IsEnabled { get { return enabled; } }
        internal virtual Vector3 HalfSize { get { return Vector3.zero; } }
        public Vector3 center;

        internal bool Overlaps(Collider o)
        {
            // Shapes are compared as boxes aligned to the world axes, with rotation ignored; Unity
            // tests the real, rotated shapes.
            Vector3 a = transform.TransformPoint(center), b = o.transform.TransformPoint(o.center);
            Vector3 ha = Vector3.Scale(HalfSize, Abs(transform.lossyScale)), hb = Vector3.Scale(o.HalfSize, Abs(o.transform.lossyScale));
            return Math.Abs(a.x - b.x) < ha.x + hb.x && Math.Abs(a.y - b.y) < ha.y + hb.y && Math.Abs(a.z - b.z) < ha.z + hb.z;
        }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize { get { return size / 2; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// A sphere is tested as a cube of side 2·radius. Two unit-diameter spheres 0.9 apart on
        /// both x and y are 1.27 apart, more than the 1 at which real spheres touch. Here they
        /// still overlap, because each axis gap of 0.9 is under 0.5 + 0.5.
        /// </summary>
        internal override Vector3 HalfSize { get { return Vector3.one * radius; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        internal override Vector3 HalfSize
        {
            get
            {
                var h = Vector3.one * radius;
                float half = Math.Max(radius, height / 2);
                if (direction == 0) h.x = half; else if (direction == 1) h.y = half; else h.z = half;
                return h;
            }
        }
    }

    /// <summary>
    /// Trigger detection only: a pair of enabled colliders whose world boxes newly overlap gets
    /// OnTriggerEnter when one is a trigger and one has a Rigidbody in its parents, not the same one.
    /// </summary>
    public static class Physics
    {
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        internal static void Clear() { touching.Clear(); }

        internal static void DetectTriggers()
        {
            var all = StandIn.Live<Collider>().Where(c => c.enabled).ToList();
            var bodies = all.ToDictionary(c => c, c => c.GetComponentInParent<Rigidbody>());
            var now = new HashSet<Tuple<Collider, Collider>>();
            foreach (var a in all.Where(c => bodies[c] != null))
                foreach (var b in all)
                {
                    if (a == b || bodies[a] == bodies[b] || !(a.isTrigger || b.isTrigger)) continue;
                    var pair = bodies[b] != null && b.GetHashCode() < a.GetHashCode() ? Tuple.Create(b, a) : Tuple.Create(a, b);
                    if (now.Contains(pair) || !a.Overlaps(b)) continue;
                    now.Add(pair);
                    // Only entering is reported: a pair that stays touching gets no OnTriggerStay,
                    // and a pair that parts gets no OnTriggerExit, though Unity sends both.
                    if (touching.Contains(pair)) continue;
                    foreach (var s in pair.Item1.GetComponents<MonoBehaviour>()) if (!s.destroyed) StandIn.Send(s, "OnTriggerEnter", pair.Item2);
                    foreach (var s in pair.Item2.GetComponents<MonoBehaviour>()) if (!s.destroyed) StandIn.Send(s, "OnTriggerEnter", pair.Item1);
                }
            touching = now;
        }
    }

    public static class Social
    {
        public static readonly SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();
        public static void ShowLeaderboardUI() { Console.WriteLine("[social] leaderboard shown"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        /// <summary>False unless a test signs in.</summary>
        public bool authenticated;
    }
}
