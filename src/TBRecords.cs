/*
 * Records the server sends, each built from one decoded JSON row whose keys are the field names.
 * Card records keep the count and the time limit (unix seconds on the wire); remain_time is the
 * number of whole seconds left until the limit, never negative, so a card without a limit (0, or
 * one already past) has none.
 */
using System;
using System.Collections.Generic;
using JiniUtilities;
using UnityEngine;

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

public class TBUser
{
    public string sid;
    public string player_name;
    public int player_avatar;
    public int player_start_igras_key;
    public int player_jpoint;
    public int player_level;
    public int player_playcount;
    public int player_wincount;
    public int player_rank;
    public int player_score;

    public TBUser(IDictionary<string, object> row)
    {
        sid = TBRow.Str(row, "sid");
        player_name = TBRow.Str(row, "player_name");
        player_avatar = TBRow.Int(row, "player_avatar");
        player_start_igras_key = TBRow.Int(row, "player_start_igras_key");
        player_jpoint = TBRow.Int(row, "player_jpoint");
        player_level = TBRow.Int(row, "player_level");
        player_playcount = TBRow.Int(row, "player_playcount");
        player_wincount = TBRow.Int(row, "player_wincount");
        player_rank = TBRow.Int(row, "player_rank");
        player_score = TBRow.Int(row, "player_score");
    }

    public void SetJunglePoint(int point)
    {
        player_jpoint = point;
    }

    public void SetSinglePlayInfo(int score, int playCount, int winCount, int rank)
    {
        player_score = score;
        player_playcount = playCount;
        player_wincount = winCount;
        player_rank = rank;
    }
}

public class TBUserCards
{
    public int card_id;
    public int card_count;
    public DateTime timelimit;
    public bool is_default_card;

    public TBUserCards(IDictionary<string, object> row)
    {
        card_id = TBRow.Int(row, "card_id");
        card_count = TBRow.Int(row, "card_count");
        timelimit = GameUtils.ToDateTime(TBRow.Int(row, "timelimit"));
        is_default_card = TBRow.Int(row, "is_default_card") != 0;
    }

    /// <summary>
    /// The first two arguments are 0 at every call site and are not kept.
    /// </summary>
    public TBUserCards(int unused1, int unused2, int card_id, int card_count, DateTime timelimit, bool is_default_card)
    {
        this.card_id = card_id;
        this.card_count = card_count;
        this.timelimit = timelimit;
        this.is_default_card = is_default_card;
    }

    public int remain_time
    {
        get { return Math.Max(0, (int)(timelimit - DateTime.UtcNow).TotalSeconds); }
    }

    /// <summary>For example "05:04:03", or "2d 05:04:03" from a day on.</summary>
    public string remain_time_string
    {
        get
        {
            TimeSpan left = TimeSpan.FromSeconds(remain_time);
            return left.ToString(left.Days > 0 ? @"d\d\ hh\:mm\:ss" : @"hh\:mm\:ss");
        }
    }

    public void AddCount(int delta)
    {
        card_count += delta;
    }

    public void SetCount(int count)
    {
        card_count = count;
    }

    public void SetTimelimit(DateTime limit)
    {
        timelimit = limit;
    }
}

public class TBUserIgrasCards : TBUserCards
{
    public TBUserIgrasCards(IDictionary<string, object> row) : base(row) { }
    public TBUserIgrasCards(int a, int b, int card_id, int card_count, DateTime timelimit, bool is_default_card) : base(a, b, card_id, card_count, timelimit, is_default_card) { }
}

public class TBUserSkillCards : TBUserCards
{
    public TBUserSkillCards(IDictionary<string, object> row) : base(row) { }
    public TBUserSkillCards(int a, int b, int card_id, int card_count, DateTime timelimit, bool is_default_card) : base(a, b, card_id, card_count, timelimit, is_default_card) { }
}

public class TBUserItemCards : TBUserCards
{
    public TBUserItemCards(IDictionary<string, object> row) : base(row) { }
    public TBUserItemCards(int a, int b, int card_id, int card_count, DateTime timelimit, bool is_default_card) : base(a, b, card_id, card_count, timelimit, is_default_card) { }
}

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

public class TBLetter
{
    public int id;
    public int gift_point;
    public string message;
    public string remain;

    public TBLetter(IDictionary<string, object> row)
    {
        id = TBRow.Int(row, "id");
        gift_point = TBRow.Int(row, "gift_point");
        message = TBRow.Str(row, "message");
        remain = TBRow.Str(row, "remain");
    }
}

public class TBRank
{
    public int rank;
    public string name;
    public int win_count;
    public int play_count;
    public int score;

    public TBRank(IDictionary<string, object> row)
        : this(TBRow.Int(row, "rank"), TBRow.Str(row, "name"), TBRow.Int(row, "win_count"), TBRow.Int(row, "play_count"), TBRow.Int(row, "score"))
    {
    }

    public TBRank(int rank, string name, int win_count, int play_count, int score)
    {
        this.rank = rank;
        this.name = name;
        this.win_count = win_count;
        this.play_count = play_count;
        this.score = score;
    }
}
