/// <summary>
/// Holds a round's outcome together with the scores of both players.
/// </summary>
public class RoundResult
{
    public GlobalDefines.eRoundResult _roundResult;
    public int _player_1_score;
    public int _player_2_score;
    public RoundResult()
    {
    }
}
