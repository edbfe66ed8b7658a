/*
 * On tap-to-play, plays a click sound, invokes eventTapToPlay and then destroys the panel, so the
 * handler must be set beforehand and runs while the panel still exists.
 */
using System;
using UnityEngine;
public class Panel_Intro : Panel_Base
{
	public System.Action eventTapToPlay;

	public void Click_TapToPlay()
	{
		GameSoundManager.Instance.PlaySFX (GameSoundManager.GameSound.snd_ui_btn);
		this.eventTapToPlay.Invoke ();
		UnityEngine.Object.Destroy (base.gameObject);
	}
}
