/*
 * A notice record the server sends, built from one decoded JSON row whose keys are the field
 * names; whether to show it again is kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using JiniUtilities;
using UnityEngine;

public class TBNotice
{
    public int id;
    public int is_popup;
    public string notice_title;
    public string notice_desc;
    public string banner_url;
    public string image_url;
    public string open_url;
    public Texture2D texture_banner;
    public Texture2D texture_image;
    /// <summary>Cleared when the player ticks "do not show again", and kept across runs.</summary>
    public bool show_again;

    public TBNotice(IDictionary<string, object> row)
    {
        id = TBRow.Int(row, "id");
        is_popup = TBRow.Int(row, "is_popup");
        notice_title = TBRow.Str(row, "notice_title");
        notice_desc = TBRow.Str(row, "notice_desc");
        banner_url = TBRow.Str(row, "banner_url");
        image_url = TBRow.Str(row, "image_url");
        open_url = TBRow.Str(row, "open_url");
        show_again = PlayerPrefs.GetInt("NOTICE_HIDE_" + id, 0) == 0;
    }

    public void SetShowAgain(bool showAgain)
    {
        show_again = showAgain;
        PlayerPrefs.SetInt("NOTICE_HIDE_" + id, showAgain ? 0 : 1);
    }

    /// <summary>The url with the player's session id added as the query parameter sid.</summary>
    public string OpenUrl_SessionKey(string url)
    {
        return url + (url.Contains("?") ? "&" : "?") + "sid=" + Uri.EscapeDataString(GenericSingleton<GamePlayer>.Instance.SID);
    }
}
