using System;
using UnityEngine;

namespace Robo {
    public class GameSettingsProperties {
        // Audio
        public readonly SettingsProperty<Single> soundVolume = new SettingsProperty<Single>();
        public readonly SettingsProperty<Single> musicVolume = new SettingsProperty<Single>();

        // Video
        public readonly SettingsProperty<Int32> antialiasing = new SettingsProperty<Int32>();
        public readonly SettingsProperty<Quality> shadowQuality = new SettingsProperty<Quality>();
        public readonly SettingsProperty<Quality> ambientOcclusionQuality = new SettingsProperty<Quality>();
        public readonly SettingsProperty<SerializedResolution> resolution = new SettingsProperty<SerializedResolution>();
        public readonly SettingsProperty<FullScreenMode> fullScreenMode = new SettingsProperty<FullScreenMode>();
        public readonly SettingsProperty<Int32> vSyncCount = new SettingsProperty<Int32>();
        public readonly SettingsProperty<Int32> frameRateTarget = new SettingsProperty<Int32>();

        public readonly SettingsProperty<String> languageCode = new SettingsProperty<String>();

        // Gameplay
        public readonly SettingsProperty<Boolean> enforceBuildZoneBounds = new SettingsProperty<Boolean>();
        public readonly SettingsProperty<Boolean> requireBatteries = new SettingsProperty<Boolean>();
        public readonly SettingsProperty<Boolean> requireMicrocontrollers = new SettingsProperty<Boolean>();
        public readonly SettingsProperty<Boolean> skipRobotValidation = new SettingsProperty<Boolean>();
        public readonly SettingsProperty<Boolean> freeLookCamKeepsPosition = new SettingsProperty<Boolean>();
        public readonly SettingsProperty<Int32> undoLimit = new SettingsProperty<Int32>();

        // VR camera and HUD
        public readonly SettingsProperty<Single> vrCameraStepAngle = new SettingsProperty<Single>();
        public readonly SettingsProperty<Single> vrCameraSmoothSpeed = new SettingsProperty<Single>();
        public readonly SettingsProperty<Single> hudScale = new SettingsProperty<Single>();
    }
}
