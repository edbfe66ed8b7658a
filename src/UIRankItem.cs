/*
 * Leaderboard row filled in Start from data given earlier through SetRankData.
 */
using UnityEngine;

public class UIRankItem : MonoBehaviour 
{
	[SerializeField] UISprite spriteWinner;
	[SerializeField] UILabel labelRank;
	[SerializeField] UILabel labelName;
	[SerializeField] UILabel labelRecords;
	[SerializeField] UILabel labelScore;

	private TBRank rankData;

	void Start ()
	{
		if (rankData == null)
		{
			Debug.LogError("WHAT ?");
		}
		else
		{
			// The winner sprite is kept only for rank 1.
			if (rankData.rank != 1)
				Destroy(spriteWinner.gameObject);

			labelRank.text = string.Format("{0}위", rankData.rank);
			labelName.text = rankData.name;
			// Losses are play_count minus win_count, e.g. 10 played and 7 won shows 7 wins and 3
			// losses.
			labelRecords.text = string.Format("{0}승 {1}패", rankData.win_count, rankData.play_count - rankData.win_count);
			labelScore.text = string.Format("{0}", rankData.score);
		}
	}
	
	public void SetRankData(TBRank rankData)
	{
		this.rankData = rankData;
	}
}
