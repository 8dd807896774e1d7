/*
 * Keeps the current key for each hot-key id, starting from the database defaults with saved
 * overrides laid on top, and can give back only the bindings that differ from those defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Robo {
    public class HotKeyBindings {
        private HotKeysDatabase m_Defaults;
        private readonly Dictionary<String, KeyCode> m_Keys = new Dictionary<String, KeyCode>();

        /// <summary>
        /// The defaults, then the overrides' keys for the ids the database holds.
        /// </summary>
        public HotKeyBindings(HotKeysDatabase inDefaults, HotKeyOverrideData inOverrides) {
            Reset(inDefaults);
            if (inOverrides != null) {
                foreach (KeyValuePair<String, KeyCode> pair in inOverrides.keys) {
                    // Ids the database no longer has are dropped, so a stale saved file cannot add
                    // bindings.
                    if (m_Keys.ContainsKey(pair.Key))
                        m_Keys[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Getting an id that was never bound throws KeyNotFoundException; setting one adds it,
        /// though GetOverrides only looks at database ids.
        /// </summary>
        public KeyCode this[String inId] {
            get { return m_Keys[inId]; }
            set { m_Keys[inId] = value; }
        }

        /// <summary>
        /// The bindings that differ from the defaults, or null when none does.
        /// </summary>
        public HotKeyOverrideData GetOverrides() {
            HotKeyOverrideData data = new HotKeyOverrideData();
            foreach (HotKeysDatabase.HotKey hotKey in m_Defaults.hotKeys) {
                if (m_Keys[hotKey.id] != hotKey.key)
                    data.keys.Add(hotKey.id, m_Keys[hotKey.id]);
            }
            return data.keys.Count > 0 ? data : null;
        }

        public void Reset(HotKeysDatabase inDefaults) {
            m_Defaults = inDefaults;
            // Cleared first so keys from a previous database do not linger; a duplicated id keeps
            // its last key.
            m_Keys.Clear();
            foreach (HotKeysDatabase.HotKey hotKey in inDefaults.hotKeys)
                m_Keys[hotKey.id] = hotKey.key;
        }
    }
}
