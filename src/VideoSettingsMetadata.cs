/*
 * Asset listing the shadow distance and cascade setup for each quality level, plus a helper that
 * copies the current screen resolution into the serialisable form.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Robo {
    public class VideoSettingsMetadata : ScriptableObject {
        [Serializable]
        public struct ShadowOption {
            public Quality quality;
            public Single distance;
            public ShadowCascadesOption cascades;
        }

        public ShadowOption[] shadowOptions;

        static public SerializedResolution GetNativeResolution() {
            Resolution native = Screen.currentResolution;
            return new SerializedResolution { width = native.width, height = native.height, refreshRate = native.refreshRate };
        }
    }
}
