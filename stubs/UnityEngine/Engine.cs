// Stand-in for the rest of UnityEngine that the game's scripts call: inspector attributes, input,
// time, application, screen, camera projection, animator, materials, resources, gizmos, debug and
// the UI-side Canvas, CanvasGroup, Sprite and RenderTexture. No rendering happens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height = 8f) { }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class TextAreaAttribute : PropertyAttribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) => Types = new[] { type };
        public Type[] Types { get; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public enum KeyCode { None, Space, Escape, A, D, E, Q, S, W }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Time
    {
        public static float deltaTime => StandIn.DeltaTime;
        public static float time => (float)StandIn.Now;
    }

    public static class Input
    {
        public static Vector3 mousePosition => StandIn.Mouse;
        public static bool GetKey(KeyCode key) => StandIn.Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => StandIn.Down.Contains(key);
        public static bool GetMouseButtonDown(int button) => StandIn.Clicked == button;

        /// <summary>A set axis wins; otherwise Horizontal comes from A/D and Vertical from S/W.</summary>
        public static float GetAxisRaw(string axisName)
        {
            if (StandIn.Axes.TryGetValue(axisName, out float value))
            {
                return value;
            }
            (KeyCode minus, KeyCode plus) = axisName == "Horizontal" ? (KeyCode.A, KeyCode.D) : (KeyCode.S, KeyCode.W);
            return (GetKey(plus) ? 1f : 0f) - (GetKey(minus) ? 1f : 0f);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always false, where Unity gives true when the game runs inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => StandIn.IsPlaying;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => StandIn.QuitRequested = true;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// fullscreen is ignored and the size changes at once; Unity applies a new resolution when
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            width = newWidth;
            height = newHeight;
        }
    }

    public sealed class Display
    {
        /// <summary>
        /// Fixed at 1920 by 1080 whatever the monitor, unlike Unity, which reports the real
        /// display.
        /// </summary>
        public static Display main { get; } = new Display();
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLineList(Vector3[] points) => StandIn.GizmoLines = points;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        /// <summary>Loads Resources/&lt;path&gt;.mat shipped beside the program; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat");
            if (!Loaded.TryGetValue(path, out Object asset) && File.Exists(file))
            {
                asset = Loaded[path] = new Material { name = Path.GetFileNameWithoutExtension(file) };
            }
            return asset as T;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out int id))
            {
                id = Ids[name] = Ids.Count + 1;
            }
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public Material()
        {
        }

        /// <summary>A copy with the source's properties and keywords.</summary>
        internal Material(Material source)
        {
            _properties = new Dictionary<int, object>(source._properties);
            _keywords = new HashSet<string>(source._keywords);
        }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => _properties[id] = value;
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetColor(int id, Color value) => _properties[id] = value;
        public float GetFloat(string name) => Convert.ToSingle(_properties.GetValueOrDefault(Shader.PropertyToID(name), 0f));
        public Color GetColor(int id) => (Color)_properties.GetValueOrDefault(id, default(Color));
        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        private Material _material;

        public Material sharedMaterial { get; set; }

        /// <summary>This renderer's own copy of sharedMaterial, made on first use and then shared by it.</summary>
        public Material material => _material != null && sharedMaterial == _material ? _material : sharedMaterial = _material = new Material(sharedMaterial);
    }

    public sealed class Animator : Behaviour
    {
        private static readonly Dictionary<string, int> Hashes = new Dictionary<string, int>();
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();

        public static int StringToHash(string name)
        {
            if (!Hashes.TryGetValue(name, out int hash))
            {
                hash = Hashes[name] = Hashes.Count + 1;
            }
            return hash;
        }

        public void SetBool(int id, bool value) => _parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetFloat(int id, float value) => _parameters[id] = value;
        /// <summary>
        /// The trigger is stored as a bool that stays set; Unity clears a trigger once a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) => SetBool(name, true);
        public bool GetBool(string name) => _parameters.GetValueOrDefault(StringToHash(name)) is true;
        public float GetFloat(string name) => _parameters.GetValueOrDefault(StringToHash(name)) is float f ? f : 0f;
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public float fieldOfView { get; set; } = 60f;
        public float aspect => (float)Screen.width / Screen.height;
        public RenderTexture targetTexture { get; set; }

        /// <summary>Draws nothing; a target texture is made ready, as rendering into it would.</summary>
        public void Render() => targetTexture?.Create();

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            return new Vector3((local.x / (halfHeight * aspect) + 1f) * 0.5f * Screen.width,
                (local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * tan * aspect, (position.y / Screen.height * 2f - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class Sprite : Object { }

    public sealed class RenderTexture : Object
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// A new texture reports IsCreated true at once; Unity's stays uncreated until Create is
        /// called or it is first used.
        /// </summary>
        private bool _created = true;

        public int width { get; set; }
        public int height { get; set; }
        public bool IsCreated() => _created;
        public bool Create() => _created = true;
        public void Release() => _created = false;
    }

    public sealed class AsyncOperation
    {
        internal int SceneIndex;

        /// <summary>The scene loads at the end of the first frame in which this is true.</summary>
        public bool allowSceneActivation { get; set; } = true;
    }
}
