// Stand-in for Unity's Input, KeyCode and Logger: the game names them in `using` aliases and calls nothing on them.
namespace UnityEngine
{
    public static class Input
    {
    }

    public enum KeyCode
    {
        None
    }

    public class Logger
    {
    }
}
