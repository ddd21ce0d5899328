// Stand-in for the rest of the game engine that the game calls (not the engine itself): camera,
// renderers, colliders, assets, time, screen, platform, input, saved prefs, logging and the
// inspector attributes. Nothing is drawn; the values are kept for the game and its start to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // For an orthographic camera looking along z.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(
                centre.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                centre.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
                centre.z + position.z);
        }
    }

    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class Collider2D : Behaviour
    {
        [NonSerialized] internal int id;
        [NonSerialized] internal int bornFrame;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    // A box that follows the size of the object's SpriteRenderer, as one set to follow a tiled
    // sprite does: the sprite's pivot lies at the object's position.
    public class BoxCollider2D : Collider2D
    {
    }

    public class Sprite : Object
    {
        // As a fraction of the sprite's size, from its lower-left corner.
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }

    public class Material : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // A text file from the Resources folder shipped beside the program.
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            return new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 800;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public static class Application
    {
        // The host sets it when the network drops.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform { get; internal set; } =
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    // Fed by the host: a pointer pressed at a screen point is the mouse, and a finger too when
    // the host says so. A press or release shows in the next frame.
    public static class Input
    {
        static bool fingerDown;
        static int pressFrame = -1;
        static int releaseFrame = -1;

        public static Vector3 mousePosition { get; set; }

        public static int touchCount
        {
            get { return fingerDown ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            return new Touch { position = mousePosition };
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && pressFrame == EngineLoop.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && releaseFrame == EngineLoop.frameCount;
        }

        public static void Press(Vector2 screenPoint, bool finger)
        {
            mousePosition = screenPoint;
            fingerDown = finger;
            pressFrame = EngineLoop.frameCount + 1;
        }

        public static void Release()
        {
            fingerDown = false;
            releaseFrame = EngineLoop.frameCount + 1;
        }

        internal static void Reset()
        {
            fingerDown = false;
            pressFrame = -1;
            releaseFrame = -1;
            mousePosition = Vector3.zero;
        }
    }

    // Kept in playerprefs.json in the current directory, so the profile survives a restart.
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";

        static Dictionary<string, string> Load()
        {
            return File.Exists(FileName) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName)) : new Dictionary<string, string>();
        }

        static void Save(string key, string value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FileName, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key, string defaultValue)
        {
            return Load().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Save(key, value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Load().TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Save(key, value.ToString());
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
