/*
 * The battle scene: the battle root (maps, summoners, fighters, projectiles) with the camera that
 * looks at it, the HUD's camera, the image targets of every card of the tables, and the battle's
 * managers (the battle manager, which starts with the card registration and adds the effect pool,
 * and the summon director).
 * The panels the battle states name in Show_Panel are opened when first shown (the HUD with its HP
 * bars), then hidden and shown again. At the end the result panel shows both fighters, and a
 * single battle's result goes to the server: a win where the result panel shows one (the higher
 * Hp, unless both are knocked out).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EventSystem;
using GlobalDefines;

public class Scene_Game : Scene_Base
{
	readonly Dictionary<string, GameObject> panels = new Dictionary<string, GameObject>();

	protected override void Awake()
	{
		base.Awake();
		Handler.RegListner(this, eType.Show_Panel);
		Handler.RegListner(this, eType.ShowBattleResult);

		GameObject battle = new GameObject("Battle");
		GameObject eye = new GameObject("Camera");
		eye.tag = "MainCamera";
		eye.transform.parent = battle.transform;
		eye.transform.position = new Vector3(0, 6, -9);
		eye.transform.LookAt(Vector3.zero);
		eye.AddComponent<Camera>();
		GameObject hud = new GameObject("UICamera");
		hud.transform.parent = transform;
		hud.AddComponent<Camera>();
		hud.AddComponent<UICamera>();
		foreach (eImageTargetType cardType in new[] { eImageTargetType.Igras, eImageTargetType.Skill, eImageTargetType.Item, eImageTargetType.Map })
			ImgTargets(cardType);

		GameObject managers = new GameObject("BattleManager");
		managers.AddComponent<BattleManager>();
		managers.AddComponent<SummonDirector>();
		BattleManager.Instance.Init(battle);
		BattleManager.Instance.SetSingleBattleInfo(GamePlayer.Instance.single_battle_info);
		BattleManager.Instance.RegisterCard();
	}

	public override void OnEvent(Msg.Base msg)
	{
		base.OnEvent(msg);
		if (msg.Type == eType.Show_Panel)
		{
			Msg.Show_Panel show = (Msg.Show_Panel)msg;
			GameObject panel;
			if (panels.TryGetValue(show.pPanelName, out panel)) panel.SetActive(show.pShow);
			else if (show.pShow)
			{
				panels[show.pPanelName] = panel = Open(show.pPanelName);
				if (show.pPanelName == "Panel_Hud") NGUITools.AddChild(panel, PrefabLoader.GetPrefab("Panel_Hud_HpController"));
			}
		}
		else if (msg.Type == eType.ShowBattleResult)
		{
			Msg.ShowBattleResult result = (Msg.ShowBattleResult)msg;
			Open("Panel_FriendBattleResult").GetComponent<Panel_FriendBattleResult>().SetPlayer(result.pIgras1, result.pIgras2);
			if (result.pBattleType == GlobalDefines.eBattleType.Single)
				WebAgent.Instance.UpdateSingleGameResult(GamePlayer.Instance.SID, result.pIgras1.Hp > result.pIgras2.Hp && result.pIgras1.Hp > 0, BattleManager.Instance.single_battle_reward, r =>
				{
					IDictionary<string, object> user = r.ResultDictionary;
					GamePlayer.Instance.SetSinglePlayInfo(Convert.ToInt32(user["player_score"]), Convert.ToInt32(user["player_playcount"]), Convert.ToInt32(user["player_wincount"]), Convert.ToInt32(user["player_rank"]));
				});
		}
	}
}
