/*
 * Whether the player is in the European Economic Area or the United Kingdom (where the consent
 * question is asked), from the device's country, which the host gives (none: not in the EU).
 */
using System.Linq;

public static class EuUserCheck
{
    static readonly string[] EuCountries =
    {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT",
        "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO", "GB",
    };

    /// <summary>
    /// Código ISO de dos letras del país del dispositivo.
    /// </summary>
    public static string Country = string.Empty;

    public static bool isEuUser
    {
        get { return EuCountries.Contains(Country.ToUpperInvariant()); }
    }
}
