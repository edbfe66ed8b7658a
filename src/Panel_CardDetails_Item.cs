/*
 * Shows the description of an item card. Start reads the localized description when item is set
 * and shows the quantity label only for gacha cards. Click_Back disables child colliders and plays
 * a sound chosen by is_gacha_card. It then destroys the panel at once or after a 0.5 s
 * shrink-and-fly tween.
 */
using UnityEngine;
using JiniUtilities;
using UnityEngine.SceneManagement;

using CYVATIX.TBL;

public class Panel_CardDetails_Item : Panel_Base
{
	[SerializeField] private UILabel label_quantity;
	[SerializeField] private UILabel label_desc;
	[SerializeField] private GameObject wrapper;

	//
	// External data
	public UIInventoryItem uiInventoryItem;
	public CYVATIX.TBL.Table_Item.Data.Values item;
	public bool 	is_gacha_card 		= false;


	//
	// 카드 상세 페이지가 처음 나타날 때 보기 좋은 카드 그룹 피벗 변화
	public bool 	show_close_effect		= true;

	// Use this for initialization
	void Start()
	{
		Show(true);

		// Fixed NGUI panel depth for the card page; wrapper is raised to 501 only while closing.
		GetComponent<UIPanel>().depth = 101;

		if(item != null)
		{
			TBUserItemCards current_userCard = GenericSingleton<GamePlayer>.Instance.GetItemCard(item._key);
			label_desc.text		= TableManager.GetString(item._Desc);
		}

		// This runs whether or not item is set, so the label follows is_gacha_card alone.
		label_quantity.enabled = is_gacha_card;
	}

	public void Click_Back()
	{
		BoxCollider[] boxCols = GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider col in boxCols)
		{
			col.enabled = false;
		}

		if(is_gacha_card)
		{
			GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_selet_iventory, 1, 0, true);
		}
		else
		{
			GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);
		}

		if(show_close_effect)
		{
			wrapper.GetComponent<UIPanel>().depth = 501;

			// Position runs 0.4 s while scale and alpha run 0.5 s, matching the 0.5 s DestroySelf
			// delay.
			TweenPosition tp	= wrapper.AddComponent<TweenPosition>();
			tp.duration 		= 0.4f;
			tp.from 			= Vector3.zero;
			tp.to 				= new Vector3(583.0f, 80.0f, 0.0f);
			tp.PlayForward();

			TweenScale ts		= wrapper.AddComponent<TweenScale>();
			ts.duration 		= 0.5f;
			ts.from 			= Vector3.one;
			ts.to 				= Vector3.zero;
			ts.PlayForward();

			TweenAlpha ta		= wrapper.AddComponent<TweenAlpha>();
			ta.duration 		= 0.5f;
			ta.from 			= 1.0f;
			ta.to 				= 0.0f;
			ta.PlayForward();
			
			Invoke("DestroySelf", 0.5f);
		}
		else
		{
			DestroySelf();
		}
	}

	private void DestroySelf()
	{
		Destroy(gameObject);
	}
}
