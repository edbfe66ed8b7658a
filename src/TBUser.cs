/*
 * The player record the server sends, built from one decoded JSON row whose keys are the field
 * names.
 */
using System.Collections.Generic;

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

    /// <summary>
    /// Fields missing from the row are left at 0 for numbers and null for texts, as TBRow reads
    /// them; a present value that is not numeric makes Convert.ToInt32 throw.
    /// </summary>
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

    /// <summary>
    /// Only the local copy changes; nothing here sends it to the server.
    /// </summary>
    public void SetJunglePoint(int point)
    {
        player_jpoint = point;
    }

    /// <summary>
    /// The arguments come as score, play count, win count, rank, which is not the order the fields
    /// are declared in.
    /// </summary>
    public void SetSinglePlayInfo(int score, int playCount, int winCount, int rank)
    {
        player_score = score;
        player_playcount = playCount;
        player_wincount = winCount;
        player_rank = rank;
    }
}
