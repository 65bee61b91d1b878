// Stand-in for Unity's services (Time, Input, Touch, Screen, Camera, Application, PlayerPrefs, Debug,
// Resources, Gizmos, WaitForSeconds, RangeAttribute): the members that the game's scripts call. Input,
// the platform and the prefs file are set by the host through Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double Now;
        internal static double Unscaled;

        public static float time => (float)Now;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float realDelta)
        {
            deltaTime = realDelta * timeScale;
            Now += deltaTime;
            Unscaled += realDelta;
        }

        internal static void Reset()
        {
            Now = Unscaled = 0;
            deltaTime = 0;
            timeScale = 1f;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>One pointer: the mouse, and on a mobile platform also a touch (finger 0) that reports as mouse button 0.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
        private static readonly List<Touch> Touches = new List<Touch>();
        private static bool _held, _down, _up;
        private static Vector2 _position;

        public static Vector3 mousePosition => _position;
        public static int touchCount => Touches.Count;

        /// <summary>
        /// Only button 0 can report a press here, so buttons 1 and 2 always give false, while Unity
        /// reads the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _held;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;
        public static Touch GetTouch(int index) => Touches[index];
        public static bool GetKeyUp(KeyCode key) => KeysUp.Contains(key);

        internal static void Press(Vector2 pixels)
        {
            _held = _down = true;
            _position = pixels;
            if (Application.isMobilePlatform)
                Touches.Add(new Touch { fingerId = 0, position = pixels, phase = TouchPhase.Began });
        }

        internal static void Move(Vector2 pixels)
        {
            _position = pixels;
            for (int i = 0; i < Touches.Count; i++)
                Touches[i] = new Touch { fingerId = 0, position = pixels, phase = Touches[i].phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved };
        }

        internal static void Release()
        {
            _held = false;
            _up = true;
            for (int i = 0; i < Touches.Count; i++)
                Touches[i] = new Touch { fingerId = 0, position = _position, phase = TouchPhase.Ended };
        }

        internal static void EndFrame()
        {
            _down = _up = false;
            KeysUp.Clear();
            Touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < Touches.Count; i++)
                Touches[i] = new Touch { fingerId = 0, position = Touches[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Reset()
        {
            _held = false;
            EndFrame();
            Touches.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed here at 1080 by 1920 pixels and 480 dpi, whereas Unity reports the
        /// real display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 480;
    }

    /// <summary>An orthographic camera; Camera.main is the active one tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Engine.Find<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                center.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(((position.x - center.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((position.y - center.y) / (2 * orthographicSize) + 0.5f) * Screen.height, position.z - center.z);
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static bool isWebPlayer => false;
        public static bool isMobilePlatform { get; internal set; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestScene(Engine.SceneName(index));
        }

        /// <summary>
        /// ExternalEval and OpenURL only pass their argument to Engine.Print here, while Unity runs
        /// the script in the hosting page or opens the link.
        /// </summary>
        public static void ExternalEval(string script)
        {
            Engine.Print("ExternalEval " + script);
        }

        public static void OpenURL(string url)
        {
            Engine.Print("OpenURL " + url);
        }
    }

    /// <summary>Preferences in memory; Save writes them as a JSON object to the file that the host named.</summary>
    public static class PlayerPrefs
    {
        internal static string FilePath;
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            if (FilePath != null)
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        internal static void Load(string json)
        {
            Values.Clear();
            foreach (JsonProperty property in JsonDocument.Parse(json).RootElement.EnumerateObject())
                Values[property.Name] = property.Value.ValueKind == JsonValueKind.Number ? property.Value.GetInt32() : (object)property.Value.GetString();
        }
    }

    public static class Debug
    {
        /// <summary>
        /// A null message throws at ToString here, while Unity logs the text Null.
        /// </summary>
        public static void Log(object message)
        {
            Engine.Print(message.ToString());
        }
    }

    /// <summary>The game's art and sound are missing: every load gives a blank placeholder asset of that name.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(AudioClip))
                return (T)(Object)AudioClip.Create(path, 44100, 1, 44100, false);
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// This method draws nothing here, while Unity draws the wire box in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped here, whereas Unity keeps them in the attribute's min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
