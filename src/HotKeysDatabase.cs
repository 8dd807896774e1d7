/*
 * Asset holding each hot-key id's default key; hotKeys returns the serialised array itself, not a
 * copy.
 */
using System;
using UnityEngine;

namespace Robo {
    /// <summary>
    /// The default hot keys.
    /// </summary>
    public class HotKeysDatabase : ScriptableObject {
        [Serializable]
        public struct HotKey {
            public String id;
            public KeyCode key;
        }

        [SerializeField] private HotKey[] m_HotKeys;

        public HotKey[] hotKeys { get { return m_HotKeys; } }
    }
}
