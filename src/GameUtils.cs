/*
 * The app's unique id (a Guid kept in PlayerPrefs) and unix-time conversion.
 */
using System;
using UnityEngine;

public static class GameUtils
{
    private const string UniqueIdKey = "UNIQUE_ID";

    public static bool HasUniqueID()
    {
        return PlayerPrefs.GetString(UniqueIdKey, string.Empty) != string.Empty;
    }

    /// <summary>With create, stores a new id first.</summary>
    public static string GetUniqueID(bool create)
    {
        if (create)
        {
            PlayerPrefs.SetString(UniqueIdKey, Guid.NewGuid().ToString());
            PlayerPrefs.Save();
        }
        return PlayerPrefs.GetString(UniqueIdKey, string.Empty);
    }

    public static DateTime ToDateTime(int unixSeconds)
    {
        return DateTime.UnixEpoch.AddSeconds(unixSeconds);
    }
}
