// Stand-in for the Unity engine (UnityEngine): Application (a Linux PC player), Debug, SystemInfo,
// AndroidJavaClass / AndroidJavaObject (no Java VM here: they throw).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// These are fixed values whatever the machine, whereas Unity reports the real platform,
        /// language, network and app version.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version => "1.0";
        public static bool isShowingSplashScreen => false;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        /// <summary>
        /// Only raises the host's flag, which stops GameHost.Frames and Program's input loop,
        /// whereas Unity's player shuts down.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
        /// <summary>No web page hosts this player: nothing to evaluate.</summary>
        public static void ExternalEval(string script) { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
    }

    public enum SystemLanguage { English = 10, French = 14, German = 15, Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class SystemInfo
    {
        /// <summary>A stable id: a hash of the machine's and the user's names.</summary>
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    public class AndroidJavaObject
    {
        protected static Exception NoJava() => new NotSupportedException("No Java VM here: AndroidJavaObject is not available.");
        public AndroidJavaObject(string className, params object[] args) { throw NoJava(); }
        public T Call<T>(string methodName, params object[] args) => throw NoJava();
        public T CallStatic<T>(string methodName, params object[] args) => throw NoJava();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
