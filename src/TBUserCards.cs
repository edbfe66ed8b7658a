/*
 * A card record the server sends, built from one decoded JSON row whose keys are the field names.
 * It keeps the count and the time limit (unix seconds on the wire); remain_time is the number of
 * whole seconds left until the limit, never negative, so a card without a limit (0, or one already
 * past) has none.
 */
using System;
using System.Collections.Generic;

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
