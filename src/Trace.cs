/*
 * The game's log: every message goes to the engine's Debug log at its level.
 */
using UnityEngine;

public static class Trace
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
}
