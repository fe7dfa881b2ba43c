/*
 * A seat picker row that keeps the fingerprint out of view and rebuilds its visible text on every
 * read from the label and the age of the last check-in.
 */
namespace Daltedor.App;

/// <summary>One row of the seat picker.</summary>
/// <param name="DeviceFingerprint">The seat's identifier — never shown to the user.</param>
/// <param name="Label">The seat's friendly name, or null if none was sent.</param>
/// <param name="LastCheckedInAt">When this seat last checked in, or null if never.</param>
public sealed record SeatOption(string DeviceFingerprint, string? Label, DateTimeOffset? LastCheckedInAt)
{
    /// <summary>"label — last seen 5 min ago" (the label, or '(unlabeled device)' when there is none).</summary>
    public string Display
    {
        get
        {
            // The ! only quiets the nullable warning, because the check has already ruled out
            // null.
            string name = string.IsNullOrWhiteSpace(Label) ? "(unlabeled device)" : Label!;
            string seen = LastCheckedInAt is { } t ? "last seen " + RelativeTime(t) : "never checked in";
            return $"{name} — {seen}";
        }
    }

    private static string RelativeTime(DateTimeOffset t)
    {
        TimeSpan age = DateTimeOffset.UtcNow - t;
        // A check-in time in the future gives a negative age, so it also shows as "just now".
        if (age.TotalMinutes < 1) return "just now";
        if (age.TotalHours < 1) return $"{(int)age.TotalMinutes} min ago";
        if (age.TotalDays < 1) return $"{(int)age.TotalHours} hr ago";
        if (age.TotalDays < 60) return $"{(int)age.TotalDays} day(s) ago";
        // Months are 30-day blocks and each cast truncates: 45 days gives "45 day(s) ago", 90 days
        // gives "3 month(s) ago".
        return $"{(int)(age.TotalDays / 30)} month(s) ago";
    }

    public override string ToString() => Display;
}
