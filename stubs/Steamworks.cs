// Stand-in for Steamworks: no Steam client runs on these machines, so Init always fails.
namespace Steamworks {
    static public class SteamAPI {
        static public Boolean Init() { return false; }
    }

    static public class SteamRemoteStorage {
        static public void FileDelete(String file) { Console.WriteLine("SteamRemoteStorage.FileDelete " + file); }
    }
}
