using System.Globalization;
using BeauData;
using Example;
using I2.Loc;
using Robo;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    /// <summary>
    /// Each test has a new data folder and reads what reached the engine from the stand-ins'
    /// printed lines; quitting ends each session, as the engine does.
    /// </summary>
    public class GameSettingsTests : IDisposable {
        private readonly StringWriter m_Output = new StringWriter();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty folder.
        /// </summary>
        private readonly String m_Root = Directory.CreateTempSubdirectory().FullName;
        private String Profile => m_Root + IOUtil.ProfileNameDirectory;
        private GameSettingsProperties Properties => GameSettings.properties;

        public GameSettingsTests() {
            Application.persistentDataPath = m_Root;
            // Under the invariant culture the language starts as en, which the debug-command test
            // relies on.
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            Console.SetOut(m_Output);
        }

        public void Dispose() {
            // Quitting before the delete lets the session save into the folder and end, so the
            // next test starts clean.
            Application.Quit();
            Directory.Delete(m_Root, true);
        }

        /// <summary>Quits the session before, starts a new one and returns what it printed.</summary>
        private String[] Start() {
            Application.Quit();
            // Discards the quit's own lines, such as the save, so the returned lines come only
            // from initialisation.
            Printed();
            GameSettings.Initialize();
            return Printed();
        }

        /// <summary>The lines printed since the last call.</summary>
        private String[] Printed() {
            String printed = m_Output.ToString();
            m_Output.GetStringBuilder().Clear();
            return printed.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        private Dictionary<String, System.Object> Saved(String path = null) {
            GameSettingsOverrideData data = null;
            // A missing or unreadable file leaves data null, so this returns null rather than
            // throwing.
            Serializer.ReadFile(ref data, path ?? Profile + "/settings.dat");
            return data?.values;
        }

        private void Write(System.Object data, String path) {
            Serializer.WriteFile(data, path, OutputOptions.None, Serializer.Format.Binary);
        }

        [Fact]
        public void LoadLaysTheFileOnTheDefaultsAndAnUnreadableFileGivesDefaults() {
            Start();
            Assert.Equal(50, Properties.undoLimit.Value);
            // Quit before writing, since quitting saves and would otherwise replace the file just
            // written.
            Application.Quit();
            // undoLimit is an Int64, as a read file gives it; noSuchSetting names no property, so
            // Apply skips it, and musicVolume keeps its 0.8 default.
            Write(new GameSettingsOverrideData { values = { ["undoLimit"] = 25L, ["noSuchSetting"] = 1 } }, Profile + "/settings.dat");
            Start();
            Assert.Equal((25, 0.8f), (Properties.undoLimit.Value, Properties.musicVolume.Value));
            Application.Quit();
            // Not BSON, so ReadFile fails and every setting keeps its default.
            File.WriteAllText(Profile + "/settings.dat", "garbage, no settings in here");
            // The lazy properties load too.
            Assert.Equal(50, Properties.undoLimit.Value);
        }

        [Fact]
        public void VideoSettingsReachTheEngineAtLoadAndOnChange() {
            String[] load = Start();
            const String urp = "UniversalRenderPipelineAsset.";
            foreach (String line in new[] { urp + "msaaSampleCount = 4", urp + "shadowDistance = 100", urp + "shadowCascadeOption = FourCascades",
                "HBAO.active = True", "QualitySettings.vSyncCount = 1", "Application.targetFrameRate = 60", "Screen.SetResolution 1920x1080 FullScreenWindow 60" })
                Assert.Contains(line, load);

            Properties.shadowQuality.Value = Quality.Medium;
            // One quality change sets both distance and cascades; switching to Disabled is
            // expected to print nothing.
            Assert.Equal(new[] { urp + "shadowDistance = 50", urp + "shadowCascadeOption = TwoCascades" }, Printed());
            Properties.shadowQuality.Value = Quality.Disabled;
            Assert.Empty(Printed());
            Properties.ambientOcclusionQuality.Value = Quality.Disabled;
            Properties.antialiasing.Value = 8;
            Properties.vSyncCount.Value = 0;
            Properties.frameRateTarget.Value = 30;
            Properties.resolution.Value = new SerializedResolution { width = 1280, height = 720, refreshRate = 50 };
            Properties.fullScreenMode.Value = FullScreenMode.Windowed;
            // One line per change, in the order set; the resolution change still uses the old
            // FullScreenWindow mode, and the mode change then sends the resolution again.
            Assert.Equal(new[] { "HBAO.active = False", urp + "msaaSampleCount = 8", "QualitySettings.vSyncCount = 0",
                "Application.targetFrameRate = 30", "Screen.SetResolution 1280x720 FullScreenWindow 50", "Screen.SetResolution 1280x720 Windowed 50" }, Printed());
        }

        [Fact]
        public void AudioIsMutedUntilLoadedThenVolumesReachTheEngineInDecibels() {
            String[] load = Start();
            // The mixer must be muted at -80 before it gets its loaded level; InRange also fails
            // when the muted line is absent, since IndexOf gives -1.
            Int32 muted = Array.IndexOf(load, "AudioMixer.SetFloat NonBeaudioSoundsVolume -80");
            Assert.InRange(muted, 0, Array.IndexOf(load, "AudioMixer.SetFloat NonBeaudioSoundsVolume 0"));
            Assert.Contains("AudioEngine.Settings.SetVolume Music 0.8", load);

            Properties.soundVolume.Value = 0.5f;
            String[] printed = Printed();
            Assert.Equal(new[] { "Sound 0.5", "UI 0.5", "Dialog 0.5" }, printed[..3].Select(line => line.Replace("AudioEngine.Settings.SetVolume ", "")));
            // The mixer takes decibels: 20 × log10(0.5) ≈ -6.0206, compared to two decimals.
            Assert.Equal(-6.02, Double.Parse(printed[3].Split(' ')[2], CultureInfo.InvariantCulture), 2);
            Properties.soundVolume.Value = 0;
            // Zero has no finite decibel value, so -80 is expected instead.
            Assert.Equal("AudioMixer.SetFloat NonBeaudioSoundsVolume -80", Printed()[3]);
            Properties.musicVolume.Value = 0.3f;
            Assert.Equal(new[] { "AudioEngine.Settings.SetVolume Music 0.3" }, Printed());
        }

        [Fact]
        public void LanguageIsTheSavedCodeElseASupportedDeviceLanguageElseTheFirst() {
            CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
            Start();
            // es-ES makes the device language "Spanish (Spain)", which is expected to map to code
            // es.
            Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            Start();
            // fr-FR is expected to find no supported language, so the first one, en, is used.
            Assert.Equal("en", LocalizationManager.CurrentLanguageCode);
            Properties.languageCode.Value = "es";
            // Start quits first, which saves es, and the saved code then wins over the French
            // device language.
            Start();
            Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
        }

        [Fact]
        public void QuitSavesOnlyTheChangedSettingsAndTheNextStartReadsThem() {
            Start();
            Properties.soundVolume.Value = 0.5f;
            Properties.shadowQuality.Value = Quality.Low;
            Properties.resolution.Value = new SerializedResolution { width = 1280, height = 720, refreshRate = 50 };
            Properties.languageCode.Value = "es";
            Application.Quit();
            Assert.Contains("PlayerPrefs.Save", Printed());
            // Only the four changed settings are saved, keyed by field name and sorted here
            // because dictionary order is not fixed.
            Assert.Equal(new[] { "languageCode", "resolution", "shadowQuality", "soundVolume" }, Saved().Keys.Order());

            Start();
            Assert.Equal((0.5f, Quality.Low, 1280, "es"), (Properties.soundVolume.Value, Properties.shadowQuality.Value, Properties.resolution.Value.width, Properties.languageCode.Value));
        }

        [Fact]
        public void OldFilesMoveIntoTheProfileButNeverOverANewerOne() {
            String[] files = { "/settings.dat", "/hotkeys.dat", "/settings.json", "/hotkeys.json" };
            Write(new GameSettingsOverrideData { values = { ["undoLimit"] = 10 } }, m_Root + files[0]);
            Write(new HotKeyOverrideData { keys = { ["undo"] = KeyCode.F } }, m_Root + files[1]);
            File.WriteAllText(m_Root + files[2], "{}");
            File.WriteAllText(m_Root + files[3], "{}");
            Start();
            Assert.Equal((10, KeyCode.F), (Properties.undoLimit.Value, GameSettings.hotKeyBindings["undo"]));
            // Every old file, the JSON ones too, is moved into the profile folder, not copied.
            Assert.All(files, file => Assert.True(File.Exists(Profile + file) && !File.Exists(m_Root + file)));

            Write(new GameSettingsOverrideData { values = { ["undoLimit"] = 30 } }, m_Root + files[0]);
            Start();
            // The profile already has a settings file, so the newer root file is neither read nor
            // moved; its value, written as Int32 30, reads back as Int64.
            Assert.Equal(10, Properties.undoLimit.Value);
            Assert.Equal(30L, Saved(m_Root + files[0])["undoLimit"]);
        }

        [Fact]
        public void HotKeyOverridesAreReadWrittenAtQuitAndDeletedWhenReset() {
            String hotKeys = Profile + "/hotkeys.dat";
            Start();
            Application.Quit();
            // No binding differs from its default, so no hot-key file is written.
            Assert.False(File.Exists(hotKeys));

            Write(new HotKeyOverrideData { keys = { ["undo"] = KeyCode.F } }, hotKeys);
            Start();
            Assert.Equal(KeyCode.F, GameSettings.hotKeyBindings["undo"]);
            GameSettings.hotKeyBindings["redo"] = KeyCode.Z;
            Application.Quit();
            HotKeyOverrideData saved = null;
            Assert.True(Serializer.ReadFile(ref saved, hotKeys));
            // Both the loaded override and the new change are saved, since each differs from its
            // database default.
            Assert.Equal(new Dictionary<String, KeyCode> { ["undo"] = KeyCode.F, ["redo"] = KeyCode.Z }, saved.keys);

            Start();
            Program.RunCommand("resethotkeys");
            Assert.False(File.Exists(hotKeys));
            // The reset deletes the file and restores the database defaults, which are Z for undo
            // and Y for redo.
            Assert.Equal((KeyCode.Z, KeyCode.Y), (GameSettings.hotKeyBindings["undo"], GameSettings.hotKeyBindings["redo"]));
        }

        [Fact]
        public void EachResetPutsBackItsOwnGroupOnlyAndSaves() {
            Start();
            GameSettingsProperties p = Properties;
            // groups[i] is the setting that resets[i] should put back; the last reset,
            // resetallsettings, covers all seven, including languageCode, which no group reset
            // touches.
            ISettingsProperty[] groups = { p.soundVolume, p.vSyncCount, p.undoLimit, p.vrCameraStepAngle, p.vrCameraSmoothSpeed, p.hudScale, p.languageCode };
            Action[] resets = { () => Program.RunCommand("resetaudio"), () => Program.RunCommand("resetvideo"), () => Program.RunCommand("resetgameplay"),
                GameSettings.ResetVRCameraStep, GameSettings.ResetVRCameraSmooth, () => Program.RunCommand("resethud"), () => Program.RunCommand("resetallsettings") };
            for (Int32 i = 0; i < resets.Length; i++) {
                p.soundVolume.Value = 0.5f;
                p.vSyncCount.Value = 0;
                p.undoLimit.Value = 5;
                p.vrCameraStepAngle.Value = 30;
                p.vrCameraSmoothSpeed.Value = 30;
                p.hudScale.Value = 2;
                p.languageCode.Value = "es";
                GameSettings.hotKeyBindings["undo"] = KeyCode.F;
                resets[i]();
                // After reset i only group i is at its default, or every group after the last
                // reset.
                Assert.Equal(groups.Select((g, index) => index == i || i == resets.Length - 1), groups.Select(g => g.isDefault));
                // Every reset saves at once, so the file holds exactly the settings still changed.
                Assert.Equal(groups.Count(g => !g.isDefault), Saved().Count);
            }
            Assert.Contains("PlayerPrefs.DeleteAll", Printed());
            // Resetting settings, even all of them, leaves hot-key bindings alone.
            Assert.Equal(KeyCode.F, GameSettings.hotKeyBindings["undo"]);
        }

        [Fact]
        public void DebugCommandsSetTheirSettingsAndBadLinesChangeNothing() {
            Start();
            // Command names match in any case; SkipValidation has no argument, so its optional
            // parameter's default is used, which is expected to be true.
            foreach (String line in new[] { "setvsync 0", "buildBounds false", "batteries false", "microcontrollers false", "SkipValidation", "FREECAMKEEPSPOS true", "undo 25", "language es" })
                Program.RunCommand(line);
            GameSettingsProperties p = Properties;
            Assert.Equal((0, false, false, false, true, true, 25, "es"), (p.vSyncCount.Value, p.enforceBuildZoneBounds.Value, p.requireBatteries.Value,
                p.requireMicrocontrollers.Value, p.skipRobotValidation.Value, p.freeLookCamKeepsPosition.Value, p.undoLimit.Value, p.languageCode.Value));
            // language only changes the setting; the localisation keeps en until languageinstant
            // applies a code at once.
            Assert.Equal("en", LocalizationManager.CurrentLanguageCode);
            Program.RunCommand("languageinstant es");
            Assert.Equal("es", LocalizationManager.CurrentLanguageCode);

            Printed();
            foreach (String line in new[] { "fixedframerate 50", "fixedframerate 0", "solverits 12", "nosuchcommand", "undo lots" })
                Program.RunCommand(line);
            String[] printed = Printed();
            // 1/50 gives fixedDeltaTime 0.02, and a rate of 0 is expected to give 1.
            Assert.Equal(new[] { "Time.fixedDeltaTime = 0.02", "Time.fixedDeltaTime = 1", "Physics.defaultSolverIterations = 12" }, printed[..3]);
            // The other two lines are the unknown-command and bad-argument messages, and the
            // failed undo leaves 25 in place.
            Assert.Equal(5, printed.Length);
            Assert.Equal(25, p.undoLimit.Value);
        }
    }
}
