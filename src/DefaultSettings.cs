/*
 * Holds the shipped default for every setting and pushes those defaults into a
 * GameSettingsProperties, either all at once or one group at a time. Each Reset method calls
 * SettingsProperty.Reset, which makes the given value both the default and the current value. So
 * isDefault is true afterwards, and OnValueChanged fires only for properties whose value actually
 * changed. Reset runs the group resets in a fixed order and then the language, so listeners see
 * the changes in that order.
 */
using System;
using UnityEngine;

namespace Robo {
    public class DefaultSettings : ScriptableObject {
        [SerializeField] private Single m_SoundVolume;
        [SerializeField] private Single m_MusicVolume;
        [SerializeField] private Int32 m_Antialiasing;
        [SerializeField] private Quality m_ShadowQuality;
        [SerializeField] private Quality m_AmbientOcclusionQuality;
        [SerializeField] private SerializedResolution m_Resolution;
        [SerializeField] private FullScreenMode m_FullScreenMode;
        [SerializeField] private Int32 m_VSyncCount;
        [SerializeField] private Int32 m_FrameRateTarget;
        [SerializeField] private String m_LanguageCode;
        [SerializeField] private Boolean m_EnforceBuildZoneBounds;
        [SerializeField] private Boolean m_RequireBatteries;
        [SerializeField] private Boolean m_RequireMicrocontrollers;
        [SerializeField] private Boolean m_SkipRobotValidation;
        [SerializeField] private Boolean m_FreeLookCamKeepsPosition;
        [SerializeField] private Int32 m_UndoLimit;
        [SerializeField] private Single m_VRCameraStepAngle;
        [SerializeField] private Single m_VRCameraSmoothSpeed;
        [SerializeField] private Single m_HUDScale;

        /// <summary>
        /// The language belongs to no group, so only this full reset puts it back; the audio, video
        /// and gameplay resets leave it as it is.
        /// </summary>
        public void Reset(GameSettingsProperties ioProperties) {
            ResetAudio(ioProperties);
            ResetVideo(ioProperties);
            ResetGameplay(ioProperties);
            ResetVRCameraStep(ioProperties);
            ResetVRCameraSmooth(ioProperties);
            ResetHUD(ioProperties);
            ioProperties.languageCode.Reset(m_LanguageCode);
        }

        public void ResetAudio(GameSettingsProperties ioProperties) {
            ioProperties.soundVolume.Reset(m_SoundVolume);
            ioProperties.musicVolume.Reset(m_MusicVolume);
        }

        /// <summary>
        /// Resolution and full-screen mode are reset one after the other, so when both differ their
        /// listeners are notified separately, the second seeing the first already changed.
        /// </summary>
        public void ResetVideo(GameSettingsProperties ioProperties) {
            ioProperties.antialiasing.Reset(m_Antialiasing);
            ioProperties.shadowQuality.Reset(m_ShadowQuality);
            ioProperties.ambientOcclusionQuality.Reset(m_AmbientOcclusionQuality);
            ioProperties.resolution.Reset(m_Resolution);
            ioProperties.fullScreenMode.Reset(m_FullScreenMode);
            ioProperties.vSyncCount.Reset(m_VSyncCount);
            ioProperties.frameRateTarget.Reset(m_FrameRateTarget);
        }

        /// <summary>
        /// Covers build-zone, validation, camera and undo settings but not the VR camera or HUD
        /// values, which have their own reset methods.
        /// </summary>
        public void ResetGameplay(GameSettingsProperties ioProperties) {
            ioProperties.enforceBuildZoneBounds.Reset(m_EnforceBuildZoneBounds);
            ioProperties.requireBatteries.Reset(m_RequireBatteries);
            ioProperties.requireMicrocontrollers.Reset(m_RequireMicrocontrollers);
            ioProperties.skipRobotValidation.Reset(m_SkipRobotValidation);
            ioProperties.freeLookCamKeepsPosition.Reset(m_FreeLookCamKeepsPosition);
            ioProperties.undoLimit.Reset(m_UndoLimit);
        }

        public void ResetVRCameraStep(GameSettingsProperties ioProperties) {
            ioProperties.vrCameraStepAngle.Reset(m_VRCameraStepAngle);
        }

        public void ResetVRCameraSmooth(GameSettingsProperties ioProperties) {
            ioProperties.vrCameraSmoothSpeed.Reset(m_VRCameraSmoothSpeed);
        }

        public void ResetHUD(GameSettingsProperties ioProperties) {
            ioProperties.hudScale.Reset(m_HUDScale);
        }
    }
}
