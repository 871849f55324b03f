// Stand-in for UnityEngine.Debug: everything logged goes to Host.Log.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Has no context-object overloads, unlike Unity's Debug.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Host.Log.Add(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Host.Log.Add("Warning: " + message);
        public static void LogError(object message) => Host.Log.Add("Error: " + message);
        public static void LogException(Exception exception) => Host.Log.Add("Exception: " + exception);
    }
}
