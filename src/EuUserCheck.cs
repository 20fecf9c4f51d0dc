/*
 * Whether the player is in the European Economic Area or the United Kingdom (where the consent
 * question is asked), from the device's region: the DEVICE_COUNTRY environment variable when the
 * host sets it (or the Country the host assigns), else the region of the system's culture.
 */
using System;
using System.Globalization;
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
    public static string Country = Environment.GetEnvironmentVariable("DEVICE_COUNTRY") ?? RegionInfo.CurrentRegion.TwoLetterISORegionName;

    public static bool isEuUser
    {
        get { return EuCountries.Contains(Country.ToUpperInvariant()); }
    }
}
