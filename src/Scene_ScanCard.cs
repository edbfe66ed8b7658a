/*
 * The card-scanner scene: the registration panel over the AR camera, and the scene's image targets
 * for every Igras, skill, item and map card of the tables. The image-target detector is registered
 * with the camera and looks for any card while the scene is open.
 */
using GlobalDefines;

public class Scene_ScanCard : Scene_Base
{
	protected override void Awake()
	{
		base.Awake();
		foreach (eImageTargetType cardType in new[] { eImageTargetType.Igras, eImageTargetType.Skill, eImageTargetType.Item, eImageTargetType.Map })
			ImgTargets(cardType);
		GameManagerContainer.Instance.ImgTargetDetector.VuforiaBehaviour_Register();
		GameManagerContainer.Instance.ImgTargetDetector.StartDetect();
		Open("Panel_RegisterCard");
	}

	protected override void OnDestroy()
	{
		if (GameManagerContainer.IsThisClassExist())
			GameManagerContainer.Instance.ImgTargetDetector.StopDetect();
		base.OnDestroy();
	}
}
