// Stand-in for Unity's runtime services (UnityEngine): time, input, application, logging, resources,
// assets, rendering, audio and camera components; and the host's handle (EngineHost) that drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// This is fixed at 1/60 s whatever the real time, so time and realtimeSinceStartup count
        /// frames rather than the clock, as Unity's do.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool down, held, up;
        internal static KeyCode key;
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// No touch is ever reported here, unlike Unity on a touch device.
        /// </summary>
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Only button 0 ever reads as pressed here, while Unity reports every mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode code) => code != KeyCode.None && code == key;
    }

    public static class Application
    {
        internal static bool quit;
        /// <summary>
        /// This is always LinuxPlayer here, whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MergeGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static void Quit() { quit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// This draws nothing, while Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("vibrate");
    }

    public class TextAsset : Object { public string text { get; internal set; } }
    public class Texture : Object { }
    public class Mesh : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }

        /// <summary>Prefabs and text as registered or shipped; any other asset is a blank placeholder named after the path (missing art).</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(TextAsset)) return Load(path) as T;
            T asset = Activator.CreateInstance<T>();
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return asset;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal Material[] shared = { new Material() };
        bool instanced;
        public Material material => materials[0];
        /// <summary>The first read gives this renderer its own copies, as Unity's Renderer.materials does.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) shared = shared.Select(m => new Material { name = m.name, color = m.color, mainTexture = m.mainTexture }).ToArray();
                instanced = true;
                return shared;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component { public Mesh mesh; }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// This does nothing, so animator states never change here.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip?.name);
    }

    public class Camera : Behaviour
    {
        public static Camera main => Scene.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }
}

namespace EngineHost
{
    using UnityEngine;

    /// <summary>The host program's handle on the engine: frames, input, prefabs, the scene's objects.</summary>
    public static class Host
    {
        public static bool QuitRequested => Application.quit;
        public static IEnumerable<GameObject> Objects => Scene.objects.ToList();

        public static void Frame()
        {
            Scene.Frame();
            Input.down = Input.up = false;
            Input.key = KeyCode.None;
        }

        public static void Mouse(bool down, bool held, bool up, float x)
        {
            Input.down = down;
            Input.held = held;
            Input.up = up;
            Input.mousePosition = new Vector3(x, 0f, 0f);
        }

        public static void Key(KeyCode key) { Input.key = key; }

        /// <summary>Keeps a prefab at its Resources path: an inactive template, never in play.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.SetActive(false);
            foreach (GameObject g in prefab.Tree()) Scene.objects.Remove(g);
            Resources.prefabs[path] = prefab;
        }

        public static void SetMaterials(Renderer renderer, int count) =>
            renderer.shared = Enumerable.Range(0, count).Select(i => new Material()).ToArray();

        /// <summary>Destroys every object and pending call, for a fresh scene.</summary>
        public static void Reset()
        {
            Scene.Clear();
            Resources.prefabs.Clear();
            Application.quit = false;
        }
    }
}
