/*
 * Holds one SettingsProperty per setting, grouped as DefaultSettings resets them. Until a reset
 * runs, each holds default(T): zero, false, the enum's zero member, or null for the language code.
 */
using System;
using UnityEngine;

namespace Robo {
    /// <summary>
    /// GameSettingsOverrideData finds these by reflection over the public fields and uses each
    /// field's name as its key in the saved file. So every public field must be an
    /// ISettingsProperty, and renaming one leaves its old saved value unread.
    /// </summary>
    public class GameSettingsProperties {
        // Audio
        public readonly SettingsProperty<Single> soundVolume = new();
        public readonly SettingsProperty<Single> musicVolume = new();

        // Video
        public readonly SettingsProperty<Int32> antialiasing = new();
        public readonly SettingsProperty<Quality> shadowQuality = new();
        public readonly SettingsProperty<Quality> ambientOcclusionQuality = new();
        public readonly SettingsProperty<SerializedResolution> resolution = new();
        public readonly SettingsProperty<FullScreenMode> fullScreenMode = new();
        public readonly SettingsProperty<Int32> vSyncCount = new();
        public readonly SettingsProperty<Int32> frameRateTarget = new();

        public readonly SettingsProperty<String> languageCode = new();

        // Gameplay
        public readonly SettingsProperty<Boolean> enforceBuildZoneBounds = new();
        public readonly SettingsProperty<Boolean> requireBatteries = new();
        public readonly SettingsProperty<Boolean> requireMicrocontrollers = new();
        public readonly SettingsProperty<Boolean> skipRobotValidation = new();
        public readonly SettingsProperty<Boolean> freeLookCamKeepsPosition = new();
        public readonly SettingsProperty<Int32> undoLimit = new();

        // VR camera and HUD
        public readonly SettingsProperty<Single> vrCameraStepAngle = new();
        public readonly SettingsProperty<Single> vrCameraSmoothSpeed = new();
        public readonly SettingsProperty<Single> hudScale = new();
    }
}
