// A stand-in of the Unity engine, so that the game scripts build and run here: only the members that
// the scripts, the example and the tests call. The host (the example, the tests) runs the frames with
// Host.Frame and feeds Input; drawing and sound are done by printing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Creates the asset and calls its OnEnable, as the engine does when an asset is loaded.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var instance = new T();
            Host.Call(instance, "OnEnable");
            return instance;
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Its Awake and OnEnable run in the next frame, so the host sets its fields first.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T { gameObject = this, name = name };
            Host.Components.Add(component);
            return component;
        }
    }

    /// <summary>
    /// The engine's frame loop, called by the host once a frame.
    /// </summary>
    public static class Host
    {
        internal static readonly List<MonoBehaviour> Components = new List<MonoBehaviour>();
        private static int started;

        /// <summary>
        /// Awake and OnEnable on each component added since the last frame, then Start on them, then
        /// Update on every component, in the order they were added.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var added = Components.GetRange(started, Components.Count - started);
            started = Components.Count;
            foreach (var component in added)
            {
                Call(component, "Awake");
                Call(component, "OnEnable");
            }
            foreach (var component in added)
                Call(component, "Start");
            foreach (var component in Components.ToList())
                Call(component, "Update");
            Input.ReleasedKeys.Clear();
        }

        /// <summary>
        /// Disables every enabled component, as the engine does when a scene unloads, then drops them
        /// and all input, so that a new scene starts clean.
        /// </summary>
        public static void Clear()
        {
            foreach (var component in Components.GetRange(0, started))
                Call(component, "OnDisable");
            Components.Clear();
            started = 0;
            Input.ReleasedKeys.Clear();
            Input.Buttons.Clear();
            Input.Axes.Clear();
        }

        /// <summary>
        /// Calls the named message, public or private, and logs what it throws, as the engine does.
        /// </summary>
        internal static void Call(object target, string message)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return;
            }
        }
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        W,
        A,
        S,
        D
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> ReleasedKeys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, bool> Buttons = new Dictionary<string, bool>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static bool GetKeyUp(KeyCode key)
        {
            return ReleasedKeys.Contains(key);
        }

        public static bool GetButton(string buttonName)
        {
            return Buttons.TryGetValue(buttonName, out var held) && held;
        }

        public static float GetAxis(string axisName)
        {
            return Axes.TryGetValue(axisName, out var value) ? value : 0;
        }

        /// <summary>
        /// The host's side: the key reads as released during the next frame only.
        /// </summary>
        public static void ReleaseKey(KeyCode key)
        {
            ReleasedKeys.Add(key);
        }

        public static void SetButton(string buttonName, bool held)
        {
            Buttons[buttonName] = held;
        }

        public static void SetAxis(string axisName, float value)
        {
            Axes[axisName] = value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The StreamingAssets folder beside the running program, unless the host points it elsewhere.
        /// </summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>
    /// The engine's JSON rules, handed on to Newtonsoft.Json: public instance fields only, none that is
    /// [NonSerialized] or holds an engine Object; lists and arrays are replaced on an overwrite.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings rules = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, rules);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, rules);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public)
                    .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    /// <summary>
    /// A blank clip: only its name.
    /// </summary>
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The sound device's stand-in: playing prints the clip's name.
    /// </summary>
    public class AudioSource : MonoBehaviour
    {
        public bool loop;
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("Playing " + clip.name);
        }
    }
}
