/*
 * Thin wrappers over Unity's console logging, with two variants that prefix a rule of equals signs
 * and wrap the message in a rich-text color tag.
 */
using System.Text;

public static class Logger
{
    public static StringBuilder LoggerStr = new StringBuilder(string.Empty);

    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void LogCyan(object obj)
    {
        // Calling ToString means a null obj throws here, while Log passes the object straight
        // through.
        UnityEngine.Debug.Log("<color=cyan>==============================" + obj.ToString() + "</color>");
    }


    public static void LogOrange(object obj)
    {
        UnityEngine.Debug.Log("<color=orange>==============================" + obj.ToString() + "</color>");
    }
}
