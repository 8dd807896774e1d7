/*
 * Loads, applies and saves player settings and hot-key bindings through a singleton manager, with
 * a static facade that forwards each call to it. When the manager wakes, it moves any settings or
 * hot-key files found at the top of the persistent data folder into the profile subfolder. Loading
 * builds properties from the defaults and overlays a saved binary override file when it reads
 * without error. It then subscribes renderer, audio and screen handlers to property change events
 * and pushes the loaded values once. Hot keys combine the default database with saved overrides.
 * Resets and application quit write the overrides back, and console commands change single values
 * at runtime.
 */
using System;
using System.IO;
using Beaudio;
using BeauData;
using BeauRoutine;
using BeauUtil;
using Filament.Debugging;
using HorizonBasedAmbientOcclusion.Universal;
using I2.Loc;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Scripting;

namespace Robo {
    /// <summary>
    /// Every member except available goes through Singleton&lt;SettingsManager&gt;.I. The available
    /// property checks Exists, so callers can test for the manager before touching it.
    /// </summary>
    static public class GameSettings {
        static public Boolean available { get { return Singleton<SettingsManager>.Exists; } }
        /// <summary>
        /// The manager's getter loads settings on first access, so reading this before Initialize
        /// still returns loaded properties.
        /// </summary>
        static public GameSettingsProperties properties { get { return Singleton<SettingsManager>.I.properties; } }
        static public HotKeysDatabase defaultHotKeys { get { return Singleton<SettingsManager>.I.defaultHotKeys; } }
        static public HotKeyBindings hotKeyBindings { get { return Singleton<SettingsManager>.I.hotKeyBindings; } }

        /// <summary>
        /// Loads settings and hot keys eagerly rather than waiting for the first getter access.
        /// </summary>
        static public void Initialize() { Singleton<SettingsManager>.I.Initialize(); }

        static public void ResetAll() { Singleton<SettingsManager>.I.ResetAll(); }
        static public void ResetAudio() { Singleton<SettingsManager>.I.ResetAudio(); }
        static public void ResetVideo() { Singleton<SettingsManager>.I.ResetVideo(); }
        static public void ResetGameplay() { Singleton<SettingsManager>.I.ResetGameplay(); }
        static public void ResetVRCameraStep() { Singleton<SettingsManager>.I.ResetVRCameraStep(); }
        static public void ResetVRCameraSmooth() { Singleton<SettingsManager>.I.ResetVRCameraSmooth(); }
        static public void ResetHUD() { Singleton<SettingsManager>.I.ResetHUD(); }
        static public void ResetHotKeys() { Singleton<SettingsManager>.I.ResetHotKeys(); }
    }

    [ResourcePrefab("Singletons/SettingsManager", null)]
    internal class SettingsManager : Singleton<SettingsManager> {
        /// <summary>
        /// Each name begins with '/' because the path properties below append it straight to a
        /// folder path with no separator of their own.
        /// </summary>
        static private readonly String k_SettingsFile = "/settings.dat";
        static private readonly String k_SettingsJSON = "/settings.json";
        static private readonly String k_HotKeysFile = "/hotkeys.dat";
        static private readonly String k_HotKeysJSON = "/hotkeys.json";

        #region Inspector

        /// <summary>
        /// These are assigned on the prefab. LoadSettings, every Reset method and the binders
        /// dereference them without null checks.
        /// </summary>
        [SerializeField] private DefaultSettings m_DefaultSettings = null;
        [SerializeField] private HotKeysDatabase m_DefaultHotKeys = null;
        [SerializeField] private VideoSettingsMetadata m_VideoMetadata = null;
        [SerializeField] private AudioEngineSettings m_AudioEngineSettings = null;
        [SerializeField] private AudioMixer m_NonBeaudioMixer = null;
        [SerializeField] private VolumeProfile m_DesktopPostProcessingProfile = null;

        #endregion // Inspector

        /// <summary>
        /// Null means "not loaded yet": the getters load on demand, and both save methods skip
        /// writing while their field is still null.
        /// </summary>
        [NonSerialized] private GameSettingsProperties m_Properties;
        [NonSerialized] private HotKeyBindings m_HotKeyBindings;
        public HotKeysDatabase defaultHotKeys { get { return m_DefaultHotKeys; } }
        public GameSettingsProperties properties {
            get {
                if (m_Properties == null)
                    LoadSettings();
                return m_Properties;
            }
        }

        public HotKeyBindings hotKeyBindings {
            get {
                if (m_HotKeyBindings == null)
                    LoadHotKeyBinding();
                return m_HotKeyBindings;
            }
        }

        /// <summary>
        /// Backslashes become forward slashes so the joined path uses one separator style. Only the
        /// Steam* paths, which insert IOUtil.ProfileNameDirectory before the file name, are read or
        /// written. The four plain paths are used only by CheckOldFiles.
        /// </summary>
        static private String SettingsPath => Application.persistentDataPath.Replace('\\', '/') + k_SettingsFile;
        static private String SettingsPathJSON => Application.persistentDataPath.Replace('\\', '/') + k_SettingsJSON;
        static private String HotKeysPath => Application.persistentDataPath.Replace('\\', '/') + k_HotKeysFile;
        static private String HotKeysJSONPath => Application.persistentDataPath.Replace('\\', '/') + k_HotKeysJSON;
        static private String SteamSettingsPath => Application.persistentDataPath.Replace('\\', '/') + IOUtil.ProfileNameDirectory + k_SettingsFile;
        static private String SteamSettingsPathJSON => Application.persistentDataPath.Replace('\\', '/') + IOUtil.ProfileNameDirectory + k_SettingsJSON;
        static private String SteamHotKeysPath => Application.persistentDataPath.Replace('\\', '/') + IOUtil.ProfileNameDirectory + k_HotKeysFile;
        static private String SteamHotKeysJSONPath => Application.persistentDataPath.Replace('\\', '/') + IOUtil.ProfileNameDirectory + k_HotKeysJSON;

        /// <summary>
        /// Migration runs on wake so that old files already sit in the profile folder by the time
        /// LoadSettings or LoadHotKeyBinding looks for them.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            CheckOldFiles();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        /// <summary>
        /// Flushes PlayerPrefs and writes both override files. Save errors are swallowed inside the
        /// save methods, so quitting is not interrupted.
        /// </summary>
        protected override void OnApplicationQuit() {
            base.OnApplicationQuit();

            PlayerPrefs.Save();
            SaveSettings();
            SaveHotKeyBindings();
        }

        public void Initialize() {
            LoadSettings();
            LoadHotKeyBinding();
        }

        /// <summary>
        /// The null guard makes this run once per manager, which keeps the event handlers below
        /// from being subscribed twice. A missing or unreadable file leaves overrideData null, so
        /// only defaults apply. The order matters: defaults first, then overrides, then binding, so
        /// the handlers push the final values.
        /// </summary>
        private void LoadSettings() {
            if (m_Properties == null) {
                GameSettingsOverrideData overrideData = null;
                if (File.Exists(SteamSettingsPath)) {
                    // Load previous file
                    if (!Serializer.ReadFile<GameSettingsOverrideData>(ref overrideData, SteamSettingsPath)) {
                        // If the file failed to load, invalidate it
                        overrideData = null;
                    }
                }

                m_Properties = new GameSettingsProperties();
                m_DefaultSettings.Reset(m_Properties);

                // Skipped when there was no file or the read failed.
                overrideData?.Apply(m_Properties);

                BindVideoSettings();
                BindAudioSettings();
                ApplyLanguage();
            }
        }

        /// <summary>
        /// A null override set (no file, or a failed read) leaves the bindings at the default
        /// database.
        /// </summary>
        private void LoadHotKeyBinding() {
            if (m_HotKeyBindings == null) {
                HotKeyOverrideData data = null;
                if (File.Exists(SteamHotKeysPath)) {
                    // Load previous file
                    if (!Serializer.ReadFile<HotKeyOverrideData>(ref data, SteamHotKeysPath)) {
                        // If the file failed to load, invalidate it
                        data = null;
                    }
                }

                m_HotKeyBindings = new HotKeyBindings(m_DefaultHotKeys, data);
            }
        }

        private void BindAudioSettings() {
            // Non-Beaudio sounds are muted at -80 dB until the engine finishes loading.
            // InitAudioRoutine then applies the stored volumes.
            m_NonBeaudioMixer.SetFloat("NonBeaudioSoundsVolume", -80);

            AudioEngine.Initialize(m_AudioEngineSettings);
            Routine.Start(this, InitAudioRoutine());

            m_Properties.soundVolume.OnValueChanged += SetSoundVolume;
            m_Properties.musicVolume.OnValueChanged += SetMusicVolume;
        }

        /// <summary>
        /// The one sound value drives the Sound, UI and Dialog groups. For the mixer, the linear
        /// value becomes decibels by 20*log10, clamped to [-80, 1]. For example, 1 gives 0 dB, 0.5
        /// gives about -6 dB, and 0 gives -infinity, which clamps to -80.
        /// </summary>
        private void SetSoundVolume(float inValue) {
            AudioEngine.Settings.SetVolume(AudioGroup.Sound, inValue);
            AudioEngine.Settings.SetVolume(AudioGroup.UI, inValue);
            AudioEngine.Settings.SetVolume(AudioGroup.Dialog, inValue);
            m_NonBeaudioMixer.SetFloat("NonBeaudioSoundsVolume", Mathf.Clamp(Mathf.Log10(inValue) * 20, -80f, 1f));
        }

        private void SetMusicVolume(float inValue) {
            AudioEngine.Settings.SetVolume(AudioGroup.Music, inValue);
        }

        /// <summary>
        /// Applies the current volumes once loading completes. Changes after that arrive through
        /// the OnValueChanged handlers subscribed in BindAudioSettings.
        /// </summary>
        private System.Collections.IEnumerator InitAudioRoutine() {
            yield return AudioEngine.WaitToFinishLoading(false);
            SetSoundVolume(m_Properties.soundVolume.Value);
            SetMusicVolume(m_Properties.musicVolume.Value);
        }

        private void BindVideoSettings() {
            // The cast yields null when the active pipeline is not URP. In that case the
            // antialiasing and shadow handlers are never subscribed, and those settings have no
            // effect.
            UniversalRenderPipelineAsset pipeline = GraphicsSettings.renderPipelineAsset as UniversalRenderPipelineAsset;

            if (pipeline != null) {
                m_Properties.antialiasing.OnValueChanged += (inValue) => { pipeline.msaaSampleCount = inValue; };
                // Notify follows each subscription so the loaded value is applied at startup and
                // does not wait for a later change.
                m_Properties.antialiasing.Notify();

                m_Properties.shadowQuality.OnValueChanged += (inValue) => {
                    // Finds the metadata entry whose quality matches. With no match (-1), the
                    // pipeline keeps its current shadow distance and cascades.
                    int shadowOptionIndex = Array.FindIndex(m_VideoMetadata.shadowOptions, (o) => o.quality == inValue);
                    if (shadowOptionIndex != -1) {
                        var option = m_VideoMetadata.shadowOptions[shadowOptionIndex];
                        pipeline.shadowDistance = option.distance;
                        pipeline.shadowCascadeOption = option.cascades;
                    }
                };
                m_Properties.shadowQuality.Notify();
            }

            // this mutates the post processing profile asset, but neither of these should cause issues
            m_Properties.ambientOcclusionQuality.OnValueChanged += (inValue) => {
                // Any quality above Quality.Disabled enables the HBAO component. If the profile
                // has no HBAO component, the change is ignored.
                VolumeComponent ao = m_DesktopPostProcessingProfile.components.Find(c => c is HBAO);
                if (ao != null)
                    ao.active = inValue > Quality.Disabled;
            };
            m_Properties.ambientOcclusionQuality.Notify();

            // Both handlers route through SetVideoResolution. Neither is notified here; the single
            // call at the end of this method applies the loaded resolution once.
            m_Properties.resolution.OnValueChanged += (inValue) => { SetVideoResolution(inValue, m_Properties.fullScreenMode.Value); };
            m_Properties.fullScreenMode.OnValueChanged += (inValue) => { SetVideoResolution(m_Properties.resolution.Value, inValue); };

            m_Properties.vSyncCount.OnValueChanged += (inValue) => { QualitySettings.vSyncCount = inValue; };
            m_Properties.vSyncCount.Notify();

            m_Properties.frameRateTarget.OnValueChanged += (inValue) => {
                // -1 means "match the display": on a 144 Hz monitor the target becomes 144. Any
                // other value is used as given.
                if(inValue == -1) {
                    inValue = Screen.currentResolution.refreshRate;
                }
                
                Application.targetFrameRate = inValue;
            };
            m_Properties.frameRateTarget.Notify();

            SetVideoResolution(m_Properties.resolution.Value, m_Properties.fullScreenMode.Value);
        }

        /// <summary>
        /// A zero width or height stands for "use the native resolution". For example, a saved 0x0
        /// becomes the metadata's native size, including its refresh rate.
        /// </summary>
        private void SetVideoResolution(SerializedResolution inRes, FullScreenMode inMode) {
            if (inRes.width == 0 || inRes.height == 0) {
                inRes = VideoSettingsMetadata.GetNativeResolution();
            }

            Screen.SetResolution(inRes.width, inRes.height, m_Properties.fullScreenMode.Value, inRes.refreshRate);
        }

        /// <summary>
        /// Fallback chain: the saved code, then the device language mapped to a supported language,
        /// then the first entry of GetAllLanguagesCode(true). This runs only from LoadSettings.
        /// </summary>
        private void ApplyLanguage() {
            String languageCode = m_Properties.languageCode.Value;
            if (String.IsNullOrEmpty(languageCode)) {
                languageCode = LocalizationManager.GetLanguageCode(LocalizationManager.GetSupportedLanguage(LocalizationManager.GetCurrentDeviceLanguage()));
                if (String.IsNullOrEmpty(languageCode)) {
                    languageCode = LocalizationManager.GetAllLanguagesCode(true)[0];
                }
            }
            LocalizationManager.CurrentLanguageCode = languageCode;
        }

        /// <summary>
        /// Returns true only when the binary write finishes. It returns false when settings were
        /// never loaded or when any exception is thrown, and that exception is discarded.
        /// </summary>
        public Boolean SaveSettings() {
            if (m_Properties != null) {
                try {
                    Serializer.WriteFile(new GameSettingsOverrideData(m_Properties), SteamSettingsPath, OutputOptions.None, Serializer.Format.Binary);
                    return true;
                } catch (Exception) {
                    // any failures here are immediately discarded
                }
            }

            return false;
        }

        /// <summary>
        /// A null override set means there is nothing to store. The local file is deleted, and when
        /// Steam is initialized the cloud copy with the same file name under k_RemoteDataFilesPath
        /// is deleted too. This returns true even when there was no file to delete.
        /// </summary>
        public Boolean SaveHotKeyBindings() {
            if (m_HotKeyBindings != null) {
                String hotKeysPath = SteamHotKeysPath;
                try {
                    HotKeyOverrideData data = m_HotKeyBindings.GetOverrides();
                    if (data == null) {
                        if (File.Exists(hotKeysPath)) {
                            File.Delete(hotKeysPath);
                            if (SteamManager.initialized) {
                                SteamManager.DeleteFileFromCloud(SteamManager.k_RemoteDataFilesPath + Path.GetFileName(hotKeysPath));
                            }
                        }
                    } else {
                        Serializer.WriteFile(data, hotKeysPath, OutputOptions.None, Serializer.Format.Binary);
                    }
                    return true;
                } catch (Exception) {
                    // any failures here are immediately discarded
                }
            }

            return false;
        }

        /// <summary>
        /// Clears every PlayerPrefs key as well as the properties. Like the other resets, it uses
        /// the field directly rather than the lazy getter, so it expects settings to be loaded
        /// already.
        /// </summary>
        public void ResetAll() {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            m_DefaultSettings.Reset(m_Properties);
            SaveSettings();
        }

        public void ResetAudio() {
            m_DefaultSettings.ResetAudio(m_Properties);
            SaveSettings();
        }

        public void ResetVideo() {
            m_DefaultSettings.ResetVideo(m_Properties);
            SaveSettings();
        }

        /// <summary>
        /// Restores the default bindings. SaveHotKeyBindings then writes or deletes the override
        /// file based on what GetOverrides returns.
        /// </summary>
        public void ResetHotKeys() {
            m_HotKeyBindings.Reset(m_DefaultHotKeys);
            SaveHotKeyBindings();
        }

        public void ResetGameplay() {
            m_DefaultSettings.ResetGameplay(m_Properties);
            SaveSettings();
        }

        public void ResetVRCameraStep() {
            m_DefaultSettings.ResetVRCameraStep(m_Properties);
            SaveSettings();
        }

        public void ResetVRCameraSmooth() {
            m_DefaultSettings.ResetVRCameraSmooth(m_Properties);
            SaveSettings();
        }

        public void ResetHUD() {
            m_DefaultSettings.ResetHUD(m_Properties);
            SaveSettings();
        }

        /// <summary>
        /// Creates the profile folder if it is missing. Each file is moved only when the old copy
        /// exists and the profile copy does not, so an existing profile file is never overwritten;
        /// in that case the old file is left in place.
        /// </summary>
        private void CheckOldFiles() {
            if(!Directory.Exists(Application.persistentDataPath + IOUtil.ProfileNameDirectory)) {
                Directory.CreateDirectory(Application.persistentDataPath + IOUtil.ProfileNameDirectory);
            }

            if(File.Exists(SettingsPath) && !File.Exists(SteamSettingsPath)) {
                File.Move(SettingsPath, SteamSettingsPath);
            }

            if(File.Exists(HotKeysPath) && !File.Exists(SteamHotKeysPath)) {
                File.Move(HotKeysPath, SteamHotKeysPath);
            }

            if(File.Exists(SettingsPathJSON) && !File.Exists(SteamSettingsPathJSON)) {
                File.Move(SettingsPathJSON, SteamSettingsPathJSON);
            }

            if(File.Exists(HotKeysJSONPath) && !File.Exists(SteamHotKeysJSONPath)) {
                File.Move(HotKeysJSONPath, SteamHotKeysJSONPath);
            }
        }

        /// <summary>
        /// Like most commands below, this checks Exists and does nothing when the manager is
        /// absent.
        /// </summary>
        [Command("resetallsettings", "Reset all player settings")]
        [Preserve]
        static private void DebugResetSettings() {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.ResetAll();
        }

        [Command("resetaudio", "Reset audio settings")]
        [Preserve]
        static private void DebugResetAudioSettings() {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.ResetAudio();
        }

        [Command("resetvideo", "Reset video settings")]
        [Preserve]
        static private void DebugResetVideoSettings() {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.ResetVideo();
        }

        [Command("resetgameplay", "Reset gameplay settings")]
        [Preserve]
        static private void DebugResetGameplaySettings() {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.ResetGameplay();
        }

        [Command("resethud", "Reset HUD settings")]
        [Preserve]
        static private void DebugResetHUDSettings() {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.ResetHUD();
        }

        [Command("setvsync", "Set vsync count.")]
        [Preserve]
        static private void DebugSetVSyncCount(int count) {
            // Goes through the properties getter, which loads settings first if needed.
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.properties.vSyncCount.Value = count;
        }

        [Command("fixedframerate", "Set the fixed frame rate.")]
        [Preserve]
        static private void DebugSetFixedFramerate(float framerate) {
            // Sets the physics step to the reciprocal of the clamped rate, with the rate clamped
            // to [1, 90]. For example, 50 gives 0.02 s, 200 clamps to 90 (about 0.0111 s), and 0
            // clamps to 1 (1 s). It needs no manager and is not saved.
            Time.fixedDeltaTime = 1f / Mathf.Clamp(framerate, 1, 90);
        }

        [Command("solverits", "Set the number of sovlver iterations per fixed update.")]
        [Preserve]
        static private void DebugSetSolverIterations(int iterations) {
            // Assigned directly with no range check or manager guard.
            Physics.defaultSolverIterations = iterations;
        }

        [Command("resethotkeys", "Reset all player hot keys")]
        [Preserve]
        static private void DebugResetHotKeys() {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.ResetHotKeys();
        }

        [Command("buildBounds", "Set if build bounds are enforced.")]
        [Preserve]
        static private void DebugSetEnforceBuildBounds(Boolean enforceBuildBounds) {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.properties.enforceBuildZoneBounds.Value = enforceBuildBounds;
        }

        [Command("batteries", "Set if batteries are required.")]
        [Preserve]
        static private void DebugSetRequireBatteries(Boolean requireBatteries) {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.properties.requireBatteries.Value = requireBatteries;
        }

        [Command("microcontrollers", "Set if microcontrollers are required.")]
        [Preserve]
        static private void DebugSetRequireMicrocontrollers(Boolean requireMicrocontrollers) {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.properties.requireMicrocontrollers.Value = requireMicrocontrollers;
        }

        [Command("SkipValidation", "Bypass the validation process to allow loading of invalid robots")]
        [Preserve]
        static public void DebugSkipRobotValidation(Boolean skipValidation = true) {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.properties.skipRobotValidation.Value = skipValidation;
        }

        [Command("freecamkeepspos", "Set if desktop free look cam keeps position.")]
        [Preserve]
        static private void DebugSetFreeCamKeepsPos(Boolean keepPosition) {
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.properties.freeLookCamKeepsPosition.Value = keepPosition;
        }

        [Command("language", "Set language for localization. Requires restart to take full effect.")]
        [Preserve]
        static private void DebugLanguage(string languageCode) {
            // Only stores the code. ApplyLanguage reads it on the next settings load.
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.properties.languageCode.Value = languageCode;
        }
        [Command("languageinstant", "Set language for localization instantly. Many game elements will have incorrect translations until re-loaded.")]
        [Preserve]
        static private void DebugLanguageInstant(string languageCode) {
            if (Singleton<SettingsManager>.Exists) {
                Singleton<SettingsManager>.I.properties.languageCode.Value = languageCode;
                I2.Loc.LocalizationManager.CurrentLanguageCode = languageCode;
            }
        }

        [Command("undo", "Set limit for undo.")]
        [Preserve]
        static private void DebugUndoLimit(int limit) {
            // Stored as given. No range check happens here.
            if (Singleton<SettingsManager>.Exists)
                Singleton<SettingsManager>.I.properties.undoLimit.Value = limit;
        }
    }
}
