// Stand-in for the engine (Unity): Debug logging to standard output, Application and LogType.
using System;
using EngineHost;

namespace UnityEngine
{
    /// <summary>
    /// Writes one line per message to standard output ("[Log] …", "[Warning] …", "[Error] …") and raises
    /// Application.logMessageReceivedThreaded.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        /// <summary>
        /// An exception as an error line "Type: message", reported with its own stack trace.
        /// </summary>
        public static void LogException(Exception exception)
        {
            string text = exception.GetType().Name + ": " + exception.Message;
            Console.WriteLine("[Error] " + text);
            Application.Raise(text, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            string tag = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error";
            Console.WriteLine("[" + tag + "] " + text);
            Application.Raise(text, new System.Diagnostics.StackTrace(2, false).ToString(), type);
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    /// <summary>
    /// The running program: quitting asks the host to stop, URLs are printed, not opened.
    /// </summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// The program's folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// Ends the run: QuitRequested at once, OnApplicationQuit at the end of the running frame.
        /// </summary>
        public static void Quit()
        {
            Host.RequestQuit();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }
}
