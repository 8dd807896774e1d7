// Stand-in for the BeauUtil library: GameSettings.cs imports its namespace and uses none of it.
namespace BeauUtil {
    internal class Unused { }
}
