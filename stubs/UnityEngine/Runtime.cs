// Stand-in for the Unity engine (UnityEngine.dll): the player's services (time, random numbers, saved data, JSON, log),
// rendering and sound that only remember or print what they are asked, and the camera, input and 2D ray casts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android,
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        // This desktop player: input comes from the mouse.
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // $PPAP_DATA_DIR, or ~/.local/share/PPAP.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PPAP_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "PPAP");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    // One frame is one call of Engine.Frame, 1/targetFrameRate seconds long.
    public static class Time
    {
        /// <summary>
        /// A fixed step, not measured time as in Unity: at the unset rate of -1 each frame is 1/60
        /// second.
        /// </summary>
        public static float deltaTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); } }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : s_random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    // Kept as JSON in a file in persistentDataPath, written at each change.
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "player_prefs.json"); } }

        static Dictionary<string, int> Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            // Each call reads and parses the whole file again, where Unity keeps prefs in memory
            // and writes them on Save or on quit.
            return Load().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }
    }

    // JSON of the public fields, through System.Text.Json.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            // System.Text.Json also writes public properties and skips private [SerializeField]
            // fields, unlike Unity's JsonUtility.
            return JsonSerializer.Serialize(obj, obj.GetType(), s_options);
        }

        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, s_options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    public static class SortingLayer
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static int NameToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id))
                s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
    }

    // A blank placeholder: no art is shipped, a sprite is only its name.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingLayerID;
    }

    public class RectTransform : Component
    {
        public Rect rect;
    }

    // No sound is made: Play prints the name of the source's object.
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[sound] " + gameObject.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        // Nothing is drawn.
        public void Play()
        {
        }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    // An orthographic camera looking down the z axis.
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 eye = transform.position;
            Vector3 origin = new Vector3(eye.x + (pos.x / Screen.width * 2 - 1) * HalfWidth, eye.y + (pos.y / Screen.height * 2 - 1) * orthographicSize, eye.z);
            return new Ray(origin, new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(((position.x - eye.x) / HalfWidth + 1) / 2 * Screen.width, ((position.y - eye.y) / orthographicSize + 1) / 2 * Screen.height, position.z - eye.z);
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    // The host puts the pointer where a player clicks; this player has no touch screen.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        // The first active box that the ray passes through, or an empty hit.
        public static RaycastHit2D GetRayIntersection(Ray ray)
        {
            foreach (BoxCollider2D box in StandIn.Engine.FindAll<BoxCollider2D>())
            {
                if (!box.gameObject.activeInHierarchy)
                    continue;
                Vector3 center = box.transform.position;
                Vector3 scale = box.transform.lossyScale;
                // Only the x and y of the ray's origin are tested; its direction, the box's
                // rotation and z are ignored, and the hit is the first active box in the order
                // components were added, not the first along the ray as in Unity.
                if (Math.Abs(ray.origin.x - center.x) <= Math.Abs(box.size.x * scale.x) / 2 && Math.Abs(ray.origin.y - center.y) <= Math.Abs(box.size.y * scale.y) / 2)
                    return new RaycastHit2D { collider = box };
            }
            return new RaycastHit2D();
        }
    }
}
