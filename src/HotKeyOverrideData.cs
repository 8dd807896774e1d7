using System;
using System.Collections.Generic;
using UnityEngine;

namespace Robo {
    /// <summary>
    /// The hot keys that differ from the defaults, by id.
    /// </summary>
    [Serializable]
    public class HotKeyOverrideData {
        public Dictionary<String, KeyCode> keys = new Dictionary<String, KeyCode>();
    }
}
