using System;

namespace Robo {
    static public class IOUtil {
        /// <summary>
        /// "/" and the name of the player's profile, the machine account's name.
        /// </summary>
        static public String ProfileNameDirectory { get { return "/" + Environment.UserName; } }
    }
}
