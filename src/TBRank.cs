/*
 * A rank row the server sends, built from one decoded JSON row whose keys are the field names.
 */
using System.Collections.Generic;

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
