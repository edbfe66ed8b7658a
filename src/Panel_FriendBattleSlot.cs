/*
 * Shows a slot picker whose buttons report 1, 3 or 5 through eventClickSlot, and whose Back button
 * destroys it.
 */
using System;
using UnityEngine;
using CYVATIX;
using CYVATIX.TBL;

using JiniUtilities;

public class Panel_FriendBattleSlot : Panel_Base {

	[SerializeField] private UITexture[] textures_igras_shadow;

	public Action<int> eventClickSlot;

	void Start()
	{
		Show(true, false);

		// Every shadow texture gets the same image, loaded with key "1002".
		foreach (var texture in textures_igras_shadow)
	    {
	        texture.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasBible("1002");
	    }
	}

	public void Click_Back()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		Destroy(this.gameObject);


	}

	public void Click_Slot1()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		// eventClickSlot must be assigned before a slot is clicked, or the call throws.
		eventClickSlot(1);
	}
	
	public void Click_Slot3()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		eventClickSlot(3);
	}

	public void Click_Slot5()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

		eventClickSlot(5);
	}


}
