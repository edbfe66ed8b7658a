/*
 * Shows a reward icon: SetItem stores the item id before Start, which loads the texture named by
 * the id's decimal text.
 */
using UnityEngine;

public class UIBattleRewardItem : MonoBehaviour
{
	[SerializeField]
	private UITexture texture_item;

	private int itemid;

	// Use this for initialization
	void Start()
	{
		texture_item.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadTexture(itemid.ToString());
	}

	public void SetItem(int itemid)
	{
		this.itemid = itemid;
	}
}
