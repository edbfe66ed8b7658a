/*
 * Base of the scene scripts. The game's scenes are not in the project: loading a scene by name
 * creates one object carrying the script of that name, which is the scene's UI root and opens the
 * panels the scene held. Every scene also takes GotoLoading (the session or the network was lost):
 * it shows the message, and its OK goes back to Scene_Loading. The AR scenes hold image targets, one
 * per card of the tables: the printed cards the camera can recognise.
 */
using System.Collections.Generic;
using UnityEngine;
using EventSystem;
using CYVATIX.TBL;
using GlobalDefines;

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

	/// <summary>The scene's image targets of one card type, one per key of its table, under a group named after the type.</summary>
	protected GameObject ImgTargets(eImageTargetType cardType)
	{
		List<int> keys = cardType == eImageTargetType.Igras ? Table_Igras.Data._list.ConvertAll(v => v._key)
			: cardType == eImageTargetType.Skill ? Table_Skill.Data._list.ConvertAll(v => v._key)
			: cardType == eImageTargetType.Item ? Table_Item.Data._list.ConvertAll(v => v._key)
			: Table_Map.Data._list.ConvertAll(v => v._key);
		GameObject group = new GameObject("ImgTargets_" + cardType.ToString().ToLower());
		group.transform.parent = transform;
		foreach (int key in keys)
		{
			GameObject target = new GameObject(cardType + "_" + key);
			target.transform.parent = group.transform;
			target.AddComponent<Vuforia.TrackableBehaviour>();
			target.AddComponent<ImgTargetInfo>().CopyFrom(new CardInfo(cardType, key, false));
		}
		return group;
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
