using System;
using UnityEngine;

namespace Robo {
    /// <summary>
    /// Names the resource prefab that a singleton is created from when it is first asked for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ResourcePrefabAttribute : Attribute {
        public readonly String path;
        public readonly String second;

        public ResourcePrefabAttribute(String inPath, String inSecond) {
            path = inPath;
            second = inSecond;
        }
    }

    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T> {
        static private T s_Instance;

        static public Boolean Exists { get { return s_Instance != null; } }

        /// <summary>
        /// The instance, created from the [ResourcePrefab] of T when there is none.
        /// </summary>
        static public T I {
            get {
                if (s_Instance == null) {
                    ResourcePrefabAttribute prefab = (ResourcePrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ResourcePrefabAttribute));
                    Instantiate(Resources.Load<T>(prefab.path));
                }
                return s_Instance;
            }
        }

        protected virtual void Awake() {
            s_Instance = (T)this;
        }

        protected virtual void OnDestroy() {
            if (s_Instance == this)
                s_Instance = null;
        }

        protected virtual void OnApplicationQuit() { }
    }
}
