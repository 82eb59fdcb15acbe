// Stand-in for the Unity engine's rendering, camera, screen, input and device surface: data holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Vector2 size;
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always null in this stub; Unity returns the named shader when the build includes it.
        /// </summary>
        public static Shader Find(string name) { return null; }
    }

    public class Material : Object
    {
        public Shader shader;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot is dropped in this stub, while Unity keeps it as the sprite's origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>
        /// Gives the first active camera of any tag in this stub; Unity returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        }

        /// <summary>
        /// Assumes an orthographic camera facing along world z and ignores its rotation; Unity's
        /// version also handles rotated and perspective cameras.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * w, c.y + (p.y / Screen.height * 2f - 1f) * h, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public RenderMode renderMode;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int sortingOrder;
        public int targetDisplay;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        bool emissionEnabled = true;

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        public bool isPaused { get; private set; }

        // As the engine's: simulating a span leaves the system paused until it plays again.
        public void Simulate(float t, bool withChildren, bool restart) { isPaused = true; }
        public void Play() { isPaused = false; }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Always true in this stub; Unity returns false when there is no animation to play.
        /// </summary>
        public bool Play() { return true; }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class Display
    {
        public static Display[] displays = { new Display() };

        public int systemWidth { get { return Screen.width; } }
        public int systemHeight { get { return Screen.height; } }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields in this stub; in Unity they are read-only properties
        /// that follow the real window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3[] c = new Vector3[4];
            rect.GetWorldCorners(c);
            Vector3 p = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            return p.x >= c[0].x && p.x <= c[2].x && p.y >= c[0].y && p.y <= c[2].y;
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextGenerator
    {
        internal string text;

        public int characterCountVisible { get { return text == null ? 0 : text.Length; } }
    }

    public struct UIVertex
    {
        public Vector3 position, normal;
        public Color32 color;
        public Vector2 uv0, uv1;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] seed = System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath);
                return new Guid(System.Security.Cryptography.MD5.HashData(seed)).ToString("N");
            }
        }

        public static string deviceModel { get { return "Headless"; } }
        public static float batteryLevel { get { return -1f; } }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard lastOpened;

        public string text;
        public bool done, wasCanceled, active;

        /// <summary>
        /// Only the text is kept and the keyboard is marked active; the other arguments are
        /// ignored, and no keyboard appears as it would in Unity.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            return lastOpened = new TouchScreenKeyboard { text = text, active = true };
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return answer<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { return answer<T>(fieldName); }
        public void Dispose() { }

        // A Java object answer is a new object standing for it, so calls on it run; other answers are default.
        static T answer<T>(string name) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
