/*
 * Screen width, height and refresh rate as plain serialisable fields.
 */
using System;

namespace Robo {
    [Serializable]
    public struct SerializedResolution {
        public Int32 width;
        public Int32 height;
        public Int32 refreshRate;
    }
}
