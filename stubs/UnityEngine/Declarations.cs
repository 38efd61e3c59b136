// Stand-ins for Unity types that UniRx's compiled files or the project's files only name, and for
// Analytics and Advertisements (UnityEngine.Analytics, UnityEngine.Advertisements).
namespace UnityEngine
{
    public class WWW { }
    public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Prints the event instead of sending it.</summary>
        public static void CustomEvent(string customEventName) { Engine.Print("analytics: " + customEventName); }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}
