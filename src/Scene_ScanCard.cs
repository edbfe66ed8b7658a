/*
 * The card-scanner scene: the registration panel over the AR camera. The image-target detector is
 * registered with the camera and looks for any card while the scene is open.
 */
public class Scene_ScanCard : Scene_Base
{
	protected override void Awake()
	{
		base.Awake();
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
