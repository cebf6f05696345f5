using System.Text;

public static class Logger
{
    /// <summary>
    /// Holds every logged line for the whole run; nothing is ever removed.
    /// </summary>
    private static readonly StringBuilder text = new StringBuilder();

    public static void Log(string message, string group)
    {
        // Log and GetText take the same lock, so a read never sees a half-written line.
        lock (text)
        {
            text.AppendFormat("[{0}] {1}\n", group, message);
        }
    }

    public static void LogFormat(string format, string group, params object[] args)
    {
        Log(string.Format(format, args), group);
    }

    public static void LogError(string message, string group)
    {
        Log("ERROR " + message, group);
    }

    public static string GetText()
    {
        lock (text)
        {
            return text.ToString();
        }
    }
}
