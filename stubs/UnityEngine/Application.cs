// Stand-in for UnityEngine.Application: version, data path, frame-rate settings; Quit and OpenURL are recorded in Host.Log.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string version => "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>UNITY_PERSISTENT_DATA_PATH if set, else a folder under the system temp dir.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Host.Log.Add("Application.Quit()");
        public static void OpenURL(string url) => Host.Log.Add($"Application.OpenURL({url})");
    }
}
