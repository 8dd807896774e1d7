// Stand-in for the Unity engine (UnityEngine): only the members the settings code calls. What would
// change the engine's state prints one line instead, "Name = value".
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
    public class Object {
        static internal readonly List<MonoBehaviour> s_Live = new List<MonoBehaviour>();

        /// <summary>Clones the original; a behaviour comes alive and is sent Awake.</summary>
        static public T Instantiate<T>(T original) where T : Object {
            // Unlike Unity, which copies an object through its serialised data, this stub makes a
            // shallow member-wise copy, so reference fields stay shared with the original.
            T clone = (T)original.MemberwiseClone();
            if (clone is MonoBehaviour behaviour) {
                s_Live.Add(behaviour);
                Send(behaviour, "Awake");
            }
            return clone;
        }

        static internal void Send(Object target, String message) {
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(target, null);
        }

        static internal void Print(FormattableString line) {
            Console.WriteLine(FormattableString.Invariant(line));
        }
    }

    public class MonoBehaviour : Object { }
    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>Reads and writes what Unity serialises: public fields and [SerializeField] ones.</summary>
    internal class SerializedFields : DefaultContractResolver {
        static internal readonly JsonSerializerSettings k_Settings = new JsonSerializerSettings {
            ContractResolver = new SerializedFields(), TypeNameHandling = TypeNameHandling.Auto
        };

        protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
            return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField), true))
                .ToList<MemberInfo>();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = property.Writable = true;
            return property;
        }
    }

    static public class Resources {
        /// <summary>Reads Resources/&lt;path&gt;.json beside the program; null when there is none.</summary>
        static public T Load<T>(String path) where T : Object {
            String file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Unlike Unity, which loads built assets, this stub reads a JSON file; a missing one
            // gives null in both.
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file), SerializedFields.k_Settings) : null;
        }
    }

    static public class Application {
        /// <summary>
        /// Settable here and starting at the working directory; in Unity it is read-only and set by
        /// the platform.
        /// </summary>
        static public String persistentDataPath { get; set; } = Environment.CurrentDirectory;
        static public Int32 targetFrameRate { set { Object.Print($"Application.targetFrameRate = {value}"); } }

        /// <summary>Sends OnApplicationQuit, then OnDestroy, to every live behaviour.</summary>
        static public void Quit() {
            MonoBehaviour[] live = Object.s_Live.ToArray();
            Object.s_Live.Clear();
            foreach (MonoBehaviour behaviour in live)
                Object.Send(behaviour, "OnApplicationQuit");
            foreach (MonoBehaviour behaviour in live)
                Object.Send(behaviour, "OnDestroy");
        }
    }

    static public class PlayerPrefs {
        static public void Save() { Object.Print($"PlayerPrefs.Save"); }
        static public void DeleteAll() { Object.Print($"PlayerPrefs.DeleteAll"); }
    }

    static public class Mathf {
        static public Single Clamp(Single value, Single min, Single max) { return Math.Clamp(value, min, max); }
        static public Single Log10(Single f) { return MathF.Log10(f); }
    }

    public struct Resolution {
        public Int32 width;
        public Int32 height;
        public Int32 refreshRate;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    static public class Screen {
        /// <summary>
        /// Always 1920x1080 at 60 Hz here, whereas Unity reports the display's actual mode.
        /// </summary>
        static public Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }

        static public void SetResolution(Int32 width, Int32 height, FullScreenMode fullscreenMode, Int32 preferredRefreshRate) {
            Object.Print($"Screen.SetResolution {width}x{height} {fullscreenMode} {preferredRefreshRate}");
        }
    }

    static public class QualitySettings {
        static public Int32 vSyncCount { set { Object.Print($"QualitySettings.vSyncCount = {value}"); } }
    }

    static public class Time {
        static public Single fixedDeltaTime { set { Object.Print($"Time.fixedDeltaTime = {value}"); } }
    }

    static public class Physics {
        static public Int32 defaultSolverIterations { set { Object.Print($"Physics.defaultSolverIterations = {value}"); } }
    }

    /// <summary>
    /// Only four keys, and their numbers differ from Unity's KeyCode values, so saved key numbers
    /// do not match Unity's.
    /// </summary>
    public enum KeyCode { None, F, Y, Z }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        public void SetFloat(String name, Single value) { Print($"AudioMixer.SetFloat {name} {value}"); }
    }
}

namespace UnityEngine.Rendering {
    public class RenderPipelineAsset : ScriptableObject { }

    static public class GraphicsSettings {
        static public RenderPipelineAsset renderPipelineAsset { get; } = new Universal.UniversalRenderPipelineAsset();
    }

    public class VolumeProfile : ScriptableObject {
        public List<VolumeComponent> components = new List<VolumeComponent>();
    }

    public class VolumeComponent : ScriptableObject {
        public Boolean active { set { Print($"{GetType().Name}.active = {value}"); } }
    }
}

namespace UnityEngine.Rendering.Universal {
    public enum ShadowCascadesOption { NoCascades, TwoCascades, FourCascades }

    public class UniversalRenderPipelineAsset : RenderPipelineAsset {
        public Int32 msaaSampleCount { set { Print($"UniversalRenderPipelineAsset.msaaSampleCount = {value}"); } }
        public Single shadowDistance { set { Print($"UniversalRenderPipelineAsset.shadowDistance = {value}"); } }
        public ShadowCascadesOption shadowCascadeOption { set { Print($"UniversalRenderPipelineAsset.shadowCascadeOption = {value}"); } }
    }
}

namespace UnityEngine.Scripting {
    [AttributeUsage(AttributeTargets.Method)]
    public class PreserveAttribute : Attribute { }
}
