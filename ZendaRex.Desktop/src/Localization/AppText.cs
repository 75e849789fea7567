using System.Globalization;

namespace ZendaRex.Desktop.Localization;

public static class AppText
{
    /// <summary>
    /// Returns the Turkish text when the UI culture is Turkish, else the English one.
    /// </summary>
    public static string Get(string english, string turkish)
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "tr" ? turkish : english;
    }
}
