using System;
using UnityEngine;

namespace WarWings.Helpers
{
    /// <summary>
    /// The game's log. Every line goes to UnityEngine.Debug.
    /// </summary>
    public static class MyLogger
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Logs the error and throws it, so the caller never goes on with the missing value.
        /// </summary>
        public static void LogErrorWithThrow(string message)
        {
            Debug.LogError(message);
            throw new Exception(message);
        }
    }
}
