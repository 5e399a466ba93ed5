// A plain stand-in for the Unity engine: only what the AutoUpdater scripts use, logging to the console.
using System;

namespace UnityEngine
{
    public class MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Console.Error.WriteLine(message);
            }
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Ends the process at once with exit code 0, whereas Unity's Application.Quit is
            // ignored in the Editor.
            Environment.Exit(0);
        }
    }
}
