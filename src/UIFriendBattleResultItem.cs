/*
 * Shows the skill icon for a friend-battle result entry. SetSkill stores the card before Start,
 * which loads the icon from the skill table, and SetResult only stores the outcome.
 */
using UnityEngine;

public class UIFriendBattleResultItem : MonoBehaviour
{
	[SerializeField]
	private UITexture texture_skill;

	public enum FriendBattleResult
	{
		None,
		Win,
		Lose,
		Draw
	}
	private FriendBattleResult result;

	private CardInfo cardinfo;

	// Use this for initialization
	void Start()
	{
		// With no card set, the texture keeps whatever it had.
		if (cardinfo != null)
		{
			texture_skill.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasSkillIcon(CYVATIX.TBL.Table_Skill.Data.GetItem(cardinfo._tableKey)._icon);
		}
	}

	public void SetSkill(CardInfo cardinfo)
	{
		this.cardinfo = cardinfo;
	}
	public void SetResult(FriendBattleResult result)
	{
		this.result = result;
	}
}
