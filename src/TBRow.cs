/*
 * Reads one field of a decoded JSON row the server sends: a number (0 when missing) or a text
 * (null when missing).
 */
using System;
using System.Collections.Generic;

static class TBRow
{
    public static int Int(IDictionary<string, object> row, string key)
    {
        object value;
        return row.TryGetValue(key, out value) ? Convert.ToInt32(value) : 0;
    }

    public static string Str(IDictionary<string, object> row, string key)
    {
        object value;
        return row.TryGetValue(key, out value) && value != null ? value.ToString() : null;
    }
}
