// Stand-in for the Unity engine's Debug (UnityEngine): each log call writes one line to standard output; drawing is a no-op.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Log calls write a tagged line to standard output and raise Application's log event; the
    /// context argument is ignored, unlike Unity, which uses it to select the object in the editor;
    /// Draw and Break do nothing, unlike Unity's Scene-view lines and editor pause.
    /// </summary>
    public static class Debug
    {
        static string Text(object message)
        {
            if (message == null)
            {
                return "Null";
            }
            Object o = message as Object;
            if ((object)o != null && o.m_Destroyed)
            {
                return "null";
            }
            return message.ToString();
        }

        static void Write(string tag, string text, LogType type)
        {
            Console.Out.WriteLine("[" + tag + "] " + text);
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message)
        {
            Write("Log", Text(message), LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", Text(message), LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write("Error", Text(message), LogType.Error);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            string where = "";
            if (exception.StackTrace != null)
            {
                string first = exception.StackTrace.Split('\n')[0].Trim();
                where = " (" + first + ")";
            }
            string text = exception.GetType().FullName + ": " + exception.Message;
            Console.Out.WriteLine("[Exception] " + text + where);
            Application.RaiseLog(text, exception.StackTrace ?? "", LogType.Exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void Break()
        {
        }

        public static void DebugBreak()
        {
        }
    }
}
