/*
 * The battlefield step of a battle's set-up, shown by the battle states (Show_Panel): the player
 * holds a map card up to the camera, or skips the step for a random map. The map then loads and
 * the battle starts.
 */
using System.Collections;
using UnityEngine;

public class Panel_RegisterDistrict : Panel_Base
{
	[SerializeField]
	UILabel label_desc;

	IEnumerator Start()
	{
		label_desc.text = TableManager.GetString(122);

		ImgTargetDetector detector = GameManagerContainer.Instance.ImgTargetDetector;
		detector.StartMapDetect();

		ImgTargetInfo card = null;
		while (card == null || card.CardType != GlobalDefines.eImageTargetType.Map)
		{
			yield return new WaitForSeconds(0.5f);
			card = detector.DetectedCard ? detector.DetectedCard.GetComponent<ImgTargetInfo>() : null;
		}
		StartBattle(card.TableKey);
	}

	public void Click_Skip()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
		StartBattle(0);
	}

	void StartBattle(int mapKey)
	{
		BattleManager.Instance.InitMap(mapKey);
		BattleManager.Instance.StartBattle();
	}
}
