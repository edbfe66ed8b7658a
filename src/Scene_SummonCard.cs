/*
 * The summon-card scene: the summon panel over the AR camera. The scene's image targets, one per
 * Igras and per skill card of the tables, are made in two groups, and the detector tracks them all
 * at once: a card shown brings up its Igras, and shown again replays it.
 */
using System.Collections.Generic;
using UnityEngine;
using CYVATIX.TBL;
using GlobalDefines;

public class Scene_SummonCard : Scene_Base
{
	protected override void Awake()
	{
		base.Awake();
		Open("Panel_SummonCard");
		ImgTargetDetector detector = GameManagerContainer.Instance.ImgTargetDetector;
		detector.ImgTargets_igrasObj = ImgTargets("ImgTargets_igras", eImageTargetType.Igras, Table_Igras.Data._list.ConvertAll(v => v._key));
		detector.ImgTargets_skillObj = ImgTargets("ImgTargets_skill", eImageTargetType.Skill, Table_Skill.Data._list.ConvertAll(v => v._key));
		detector.VuforiaBehaviour_Register();
		detector.StartDetect_MultiCall();
	}

	GameObject ImgTargets(string name, eImageTargetType cardType, List<int> keys)
	{
		GameObject group = new GameObject(name);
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

	protected override void OnDestroy()
	{
		if (GameManagerContainer.IsThisClassExist())
			GameManagerContainer.Instance.ImgTargetDetector.StopDetect();
		base.OnDestroy();
	}
}
