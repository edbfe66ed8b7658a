/*
 * Small global helpers: the app's unique id (a Guid kept in PlayerPrefs), unix-time conversion,
 * the app version and ad id sent with every web request, the search for an open window by name,
 * the request time format, and the lookup of an Igras row in a list.
 */
using System;
using CYVATIX.TBL;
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

public class AppDataManager
{
    public static readonly AppDataManager Instance = new AppDataManager();

    /// <summary>The version Panel_AppVersion read from the shipped version text.</summary>
    public string GetCurAppVerCode
    {
        get { return string.Join(".", GameOption.appversion); }
    }

    /// <summary>There is no advertising id on this platform.</summary>
    public string Get_Ads_ID()
    {
        return string.Empty;
    }
}

public class LayerManager
{
    public static readonly LayerManager Instance = new LayerManager();

    /// <summary>The active window of that name, or null.</summary>
    public GameObject FindWindowsForName(string name)
    {
        return GameObject.Find(name);
    }
}

public static class BigDouble
{
    public static string convString;
}

public static class Utils
{
    public static string DateTimeFormatString(DateTime time)
    {
        return time.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
    }
}

public static class TableUtils
{
    public static Table_Igras.Data.Values FindIgrasByKey(Table_Igras.Data.Values[] list, int key)
    {
        foreach (Table_Igras.Data.Values row in list)
        {
            if (row._key == key)
            {
                return row;
            }
        }
        return null;
    }
}
