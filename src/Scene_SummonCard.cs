/*
 * The summon-card scene: the summon panel over the AR camera. The scene's image targets, one per
 * Igras and per skill card of the tables, are made in two groups, and the detector tracks them all
 * at once: a card shown brings up its Igras, and shown again replays it.
 */
using GlobalDefines;

public class Scene_SummonCard : Scene_Base
{
	protected override void Awake()
	{
		base.Awake();
		Open("Panel_SummonCard");
		ImgTargetDetector detector = GameManagerContainer.Instance.ImgTargetDetector;
		detector.ImgTargets_igrasObj = ImgTargets(eImageTargetType.Igras);
		detector.ImgTargets_skillObj = ImgTargets(eImageTargetType.Skill);
		detector.VuforiaBehaviour_Register();
		detector.StartDetect_MultiCall();
	}

	protected override void OnDestroy()
	{
		if (GameManagerContainer.IsThisClassExist())
			GameManagerContainer.Instance.ImgTargetDetector.StopDetect();
		base.OnDestroy();
	}
}
