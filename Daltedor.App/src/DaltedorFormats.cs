namespace Daltedor.App;

/// <summary>Display formats shared by the desk app's texts.</summary>
public static class DaltedorFormats
{
    /// <summary>Date and time, for example "Fri 18 Dec 2026, 14:05".</summary>
    public static string Full(DateTime value) => value.ToString("ddd dd MMM yyyy, HH:mm");
}
