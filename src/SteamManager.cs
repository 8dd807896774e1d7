/*
 * Starts the Steam API on first use and deletes files from Steam Cloud storage.
 */
using System;
using Steamworks;

namespace Robo {
    static public class SteamManager {
        public const String k_RemoteDataFilesPath = "Data/";

        static private Boolean? s_Initialized;

        /// <summary>
        /// Whether Steam started; asked once.
        /// </summary>
        static public Boolean initialized {
            get {
                // SteamAPI.Init runs at most once; a failed start is kept as false and never
                // retried.
                if (!s_Initialized.HasValue)
                    s_Initialized = SteamAPI.Init();
                return s_Initialized.Value;
            }
        }

        static public void DeleteFileFromCloud(String inFileName) {
            SteamRemoteStorage.FileDelete(inFileName);
        }
    }
}
