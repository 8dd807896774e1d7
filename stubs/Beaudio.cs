// Stand-in for the Beaudio audio engine: volume changes print one line each.
using System.Collections;
using UnityEngine;

namespace Beaudio {
    public enum AudioGroup { Sound, Music, UI, Dialog }

    public class AudioEngineSettings : ScriptableObject {
        public void SetVolume(AudioGroup group, Single volume) { Print($"AudioEngine.Settings.SetVolume {group} {volume}"); }
    }

    static public class AudioEngine {
        static public AudioEngineSettings Settings { get; private set; }

        static public void Initialize(AudioEngineSettings settings) {
            Settings = settings;
            Console.WriteLine("AudioEngine.Initialize");
        }

        /// <summary>Nothing loads here, so the wait ends at once.</summary>
        static public IEnumerator WaitToFinishLoading(Boolean unused) { yield break; }
    }
}
