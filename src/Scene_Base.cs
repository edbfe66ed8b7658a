/*
 * Base of the scene scripts. The game's scenes are not in the project: loading a scene by name
 * creates one object carrying the script of that name, which is the scene's UI root and opens the
 * panels the scene held. Every scene also takes GotoLoading (the session or the network was lost):
 * it shows the message, and its OK goes back to Scene_Loading.
 */
using UnityEngine;
using EventSystem;

public class Scene_Base : Panel_Base, Listener
{
	protected virtual void Awake()
	{
		gameObject.AddComponent<UIRoot>();
		Handler.RegListner(this, eType.GotoLoading);
	}

	protected GameObject Open(string prefabName)
	{
		return NGUITools.AddChild(gameObject, PrefabLoader.GetPrefab(prefabName));
	}

	public virtual void OnEvent(Msg.Base msg)
	{
		if (msg.Type == eType.GotoLoading)
			ShowMessage(((Msg.GotoLoading)msg).pMessage, Panel_MessageDialog.MessageType.OK, () => Application.LoadLevel("Scene_Loading"));
	}

	protected override void OnDestroy()
	{
		Handler.RemoveListner(this);
		base.OnDestroy();
	}
}
