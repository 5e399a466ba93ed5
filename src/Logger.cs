/*
 * Thin wrappers that pass messages to Unity's Debug log at info, warning, error and assert level;
 * the caller-info attributes make the compiler fill in the caller's file path and line.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace AutoUpdater
{
    public static class Logger
    {
        public static void Info(string message, [CallerFilePath] string file = "", [CallerLineNumber] int line = -1)
        {
            Debug.Log(message);
        }
        
        public static void Warning(string message, [CallerFilePath] string file = "", [CallerLineNumber] int line = -1)
        {
            Debug.LogWarning(message);
        }
        
        public static void Error(string message, [CallerFilePath] string file = "", [CallerLineNumber] int line = -1)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Debug.Assert only logs when the condition is false and does not throw, so callers still
        /// need their own check before acting.
        /// </summary>
        public static void Assert(bool condition, string message = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            Debug.Assert(condition, message);
        }
    }
}
