using System.Text.RegularExpressions;

namespace Daltedor.Core.Diagnostics;

public static partial class DiagnosticsLogFilter
{
    [GeneratedRegex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}")]
    private static partial Regex TimestampLine();

    [GeneratedRegex(@"\[(WRN|ERR|FTL)\]")]
    private static partial Regex ProblemLevel();

    // Usernames live in file paths; the drive root and "Users" stay so the path remains recognizable.
    [GeneratedRegex(@"(?i)\b([A-Z]:\\Users\\)[^\\""'\r\n]+")]
    private static partial Regex UserProfilePath();

    [GeneratedRegex(@"[A-Za-z0-9._%+-]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)+")]
    private static partial Regex Email();

    // The complete warning and error entries in serilog's "{Timestamp} [{Level}] {Message}"
    // line layout. Only lines opening with a timestamp start an entry, so a block logged as
    // one message (a stack trace, a config dump) is either kept or dropped whole; lines
    // continuing an entry inherit its verdict.
    public static string WarningsAndErrors(string text)
    {
        if (text.Length == 0)
            return string.Empty;

        var entries = new System.Text.StringBuilder();
        bool notable = false;
        foreach (var line in text.Split('\n'))
        {
            if (TimestampLine().IsMatch(line))
                notable = ProblemLevel().IsMatch(line);

            if (notable && line.Length > 0)
                entries.Append(line.TrimEnd('\r')).Append('\n');
        }

        return Redact(entries.ToString());
    }

    public static string Redact(string text) =>
        Email().Replace(UserProfilePath().Replace(text, "$1<user>"), "<email>");
}
