/*
 * Confirmation dialog that shows a caller-set message and price. A purchase calls eventPurchaseOK
 * and then destroys the dialog; closing destroys it without the callback.
 */
using UnityEngine;
using JiniUtilities;
using System;
using UnityEngine.SceneManagement;

using CYVATIX.TBL;

public class Panel_CardBuyDialog : Panel_Base
{
	//
	// 부모가 가질 이벤트 핸들러
	public System.Action eventPurchaseOK;

	[SerializeField] private UILabel label_message;
	[SerializeField] private UILabel label_price;

	//
	// External data
	[HideInInspector] public string message;
	private int price;

	// Use this for initialization
	void Start()
	{
		Show(true);

		label_message.text = message;
		// The "n0" format adds group separators and no decimals; 12500 shows as 12,500 under an
		// English culture.
		label_price.text = string.Format("{0:n0}", price);
	}

	public void SetPrice(int price)
	{
		this.price = price;
	}

	public void Click_Purchase()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

		eventPurchaseOK();

		Destroy(gameObject);
	}
	public void Click_Close()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1, 0, true);

		Destroy(gameObject);
	}
}
