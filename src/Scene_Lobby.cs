/*
 * The lobby scene: the lobby main (profile, 3D characters and the bottom-left menu, which finds the
 * profile beside it), the right menu with its tabs, the panel holder for the tabs and the
 * background. On the first entry of a run it shows the server's popup notices, one after another,
 * except those the player chose not to see again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JiniUtilities;

public class Scene_Lobby : Scene_Base
{
	protected override void Awake()
	{
		base.Awake();
		Open("UIRawTextureLoader");
		GameObject lobbyMain = new GameObject("LobbyMain");
		lobbyMain.transform.parent = transform;
		NGUITools.AddChild(lobbyMain, PrefabLoader.GetPrefab("Panel_LobbyCharacter"));
		NGUITools.AddChild(lobbyMain, PrefabLoader.GetPrefab("Panel_3DCharacter"));
		NGUITools.AddChild(lobbyMain, PrefabLoader.GetPrefab("Panel_LobbyButtomLeftMenu"));
		Open("UIInstantPanelWrapper");
		Open("Panel_LobbyRightMenu").GetComponent<Panel_LobbyRightMenu>().SetLobbyMain(lobbyMain);
	}

	IEnumerator Start()
	{
		if (GameManagerContainer.Instance.isPopupNotify) yield break;
		GameManagerContainer.Instance.isPopupNotify = true;

		List<TBNotice> popups = new List<TBNotice>();
		bool received = false;
		MonoSingleton<WebAgent>.Instance.GetNotice(result =>
		{
			foreach (IDictionary<string, object> row in (IList<object>)result.ResultDictionary["result"])
			{
				TBNotice notice = new TBNotice(row);
				if (notice.is_popup != 0 && notice.show_again) popups.Add(notice);
			}
			received = true;
		}, error => received = true);
		while (!received) yield return null;

		foreach (TBNotice notice in popups)
		{
			MonoSingleton<GameNoticeManager>.Instance.AddNotice(notice);
			GameObject popup = Open("Panel_PopupNotice");
			popup.GetComponent<Panel_PopupNotice>().SetNotice(notice);
			popup.GetComponent<Panel_PopupNotice>().eventClickedConfirm = () => Destroy(popup);
			while (popup) yield return null;
		}
	}
}
