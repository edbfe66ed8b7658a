/*
 * The request time format.
 */
using System;

/// <summary>
/// Invariant culture keeps the Gregorian calendar and ':' separators whatever the device locale is.
/// </summary>
public static class Utils
{
    public static string DateTimeFormatString(DateTime time)
    {
        return time.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
    }
}
