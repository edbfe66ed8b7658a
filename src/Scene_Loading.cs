/*
 * The title scene: starts the game's managers, shows the version and the intro, and the login
 * panel once the intro is tapped.
 */
using UnityEngine;

public class Scene_Loading : Scene_Base
{
	protected override void Awake()
	{
		base.Awake();
		GameManagerContainer.Instance.Init();
		Open("Panel_AppVersion");
		Open("Panel_Intro").GetComponent<Panel_Intro>().eventTapToPlay = () => Open("Panel_Login");
	}
}
