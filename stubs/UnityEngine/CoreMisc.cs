// Stand-in for the Unity engine's scene manager, Debug log, inspector attributes and small enums.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context object is dropped, so the output never points to an object. Unity uses the
        /// context to highlight that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public struct LayerMask
    {
        public int value;
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        /// <summary>Layers are numbered in the order their names are first asked for after the engine's built-in ones.</summary>
        public static int NameToLayer(string name)
        {
            // An unknown name is appended and its new index is returned, so this stub never gives
            // -1. Unity gives -1 for a name that is not a defined layer.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    /// <summary>
    /// Only three members exist here. Unity's enum also has flags such as HideInHierarchy and
    /// NotEditable.
    /// </summary>
    public enum HideFlags { None = 0, HideAndDontSave = 61, DontSave = 52 }
    public enum Space { World, Self }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }

    /// <summary>
    /// These constructors throw their arguments away. Unity's attributes keep them in fields such
    /// as header, tooltip, min and max.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height = 8) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute(int minLines = 3, int maxLines = 3) { } }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
        public RequireComponent(Type type, Type type2, Type type3) { m_Type0 = type; m_Type1 = type2; m_Type2 = type3; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal static readonly Scene DontDestroy = new Scene { name = "DontDestroyOnLoad", buildIndex = -1 };
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public string path => SceneUtility.GetScenePathByBuildIndex(buildIndex);
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int index) =>
            index >= 0 && index < SceneManager.BuildScenes.Count ? "Assets/Scenes/" + SceneManager.BuildScenes[index] + ".unity" : "";
    }

    public static class SceneManager
    {
        /// <summary>The build list of scene names, set by the host.</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>What the host builds for a scene when it loads (the objects the engine's scene file would hold).</summary>
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        static Scene active = new Scene { name = "", buildIndex = -1 };
        static (Scene scene, LoadSceneMode mode, AsyncOperation op)? pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        internal static void ResetScenes()
        {
            active = new Scene { name = "", buildIndex = -1 };
            pending = null;
            sceneLoaded = null;
        }

        static Scene Resolve(string name)
        {
            int i = BuildScenes.IndexOf(name);
            if (i < 0) i = BuildScenes.FindIndex(s => s.Equals(name, StringComparison.OrdinalIgnoreCase));
            // A scene missing from the build list throws here. Unity instead logs an error and
            // loads nothing.
            if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it is not in the build settings.");
            return new Scene { name = BuildScenes[i], buildIndex = i };
        }

        static Scene Resolve(int index)
        {
            if (index < 0 || index >= BuildScenes.Count) throw new ArgumentException("Scene with build index " + index + " is not in the build settings.");
            return new Scene { name = BuildScenes[index], buildIndex = index };
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => pending = (Resolve(name), mode, null);
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => pending = (Resolve(index), mode, null);

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending = (Resolve(name), mode, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending = (Resolve(index), mode, op);
            return op;
        }

        /// <summary>Loads the scene at once, as the first scene of the player (the host's start).</summary>
        public static void Start(string name)
        {
            pending = (Resolve(name), LoadSceneMode.Single, null);
            SwitchPending();
        }

        internal static void SwitchPending()
        {
            if (pending == null) return;
            var (scene, mode, op) = pending.Value;
            if (op != null && !op.allowSceneActivation) return;
            pending = null;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in Engine.objects.Where(g => g && g.transform.parent == null && g.scene.name != Scene.DontDestroy.name).ToArray())
                    Engine.DestroyNow(g);
                active = scene;
            }
            if (Builders.TryGetValue(scene.name, out var build)) Engine.Build(build);
            op?.Complete();
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
