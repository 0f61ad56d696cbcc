using UnityEngine;

/// <summary>
/// Logging helpers over Debug.Log with Unity rich text tags, and a cross marker drawn with Debug.DrawLine.
/// </summary>
public static class DebugExtension
{
    /// <summary>
    /// Logs the message with the frame number and the game time in front.
    /// </summary>
    public static void ExtendedDebug(string message)
    {
        ExtendedDebug(message, false, null);
    }

    public static void ExtendedDebug(string message, bool bold, Object context)
    {
        Log("[frame " + Time.frameCount + ", " + Time.time.ToString("0.000") + "s] " + message, null, bold, context);
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// A null or empty color leaves the message without a color tag.
    /// </summary>
    public static void Log(string message, string color, bool bold, Object context)
    {
        if (bold)
        {
            message = "<b>" + message + "</b>";
        }
        if (!string.IsNullOrEmpty(color))
        {
            message = "<color=" + color + ">" + message + "</color>";
        }
        Debug.Log(message, context);
    }

    /// <summary>
    /// The editor console cannot be cleared from a stand-alone build, so this does nothing.
    /// </summary>
    public static void ClearConsole()
    {
    }

    /// <summary>
    /// Three lines of length scale crossing at position, one along each axis.
    /// </summary>
    public static void DebugPoint(Vector3 position, Color color, float scale, float duration, bool depthTest)
    {
        float half = scale * 0.5f;
        Debug.DrawLine(position - Vector3.right * half, position + Vector3.right * half, color, duration, depthTest);
        Debug.DrawLine(position - Vector3.up * half, position + Vector3.up * half, color, duration, depthTest);
        Debug.DrawLine(position - Vector3.forward * half, position + Vector3.forward * half, color, duration, depthTest);
    }
}
