/*
 * Shows one match result row. SetItem stores the turn, score and outcome, and Start writes them
 * into the labels and picks the matching flag sprite, so SetItem must run before Start.
 */
using UnityEngine;

public class UIBattleResultItem : MonoBehaviour
{
	[SerializeField]
	private UISprite sprite_result_flag;
	[SerializeField]
	private UILabel label_turn;
	[SerializeField]
	private UILabel label_score;

	private int turn;
	private int score;
	public enum BattleResultFlag
	{
		Win,
		Defeat,
		Draw
	}
	private BattleResultFlag flag;

	// Use this for initialization
	void Start()
	{
		label_turn.text = string.Format("{0} 시합", turn);
		// The n0 format adds group separators and no decimals, so 12345 becomes 12,345 under an
		// English culture.
		label_score.text = string.Format("{0:n0}", score);
		switch (flag)
		{
		case BattleResultFlag.Win:
			sprite_result_flag.spriteName = "Fresult_Win_Tag";
			break;
		case BattleResultFlag.Draw:
			sprite_result_flag.spriteName = "Fresult_Draw_Tag";
			break;
		case BattleResultFlag.Defeat:
			sprite_result_flag.spriteName = "Fresult_Lose_Tag";
			break;
		}
	}

	public void SetItem(int turn, int score, BattleResultFlag flag)
	{
		this.turn = turn;
		this.score = score;
		this.flag = flag;
	}
}
