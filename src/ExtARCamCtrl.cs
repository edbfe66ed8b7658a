/*
 * Switches the camera rig to gyroscope steering whenever the detector reports the map card lost,
 * and hands control back when it is found. Start subscribes OnMapCardLost and OnMapCardFound to
 * the detector events, and OnDestroy unsubscribes them. Both handlers only set flags that Update
 * reads every frame. While the map is lost, Update rotates this transform from the device attitude
 * and aims the child camera between the two players.
 */
using UnityEngine;

using JiniUtilities;

public class ExtARCamCtrl : MonoBehaviour 
{
    Gyroscope gyro;

    bool isLostMap = false;

    bool isOnceFound = false;

    bool isOnceLost = false;

	public GameObject arcam;

	private Igras _player_1 = null;
	private Igras _player_2 = null;

    void Start()
    {
        GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingLost += OnMapCardLost;
        GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingFound += OnMapCardFound;
    }

    void Update()
    {
        // Until either event has fired, gyro mode is forced on. OnMapCardLost sets isOnceLost, so
        // this runs on the first frame only.
        if (isOnceLost == false && isOnceFound == false)
        {
            OnMapCardLost();
        }

        if (isLostMap == true)
        {
            Quaternion tempRot;

            tempRot = Input.gyro.attitude;
            // Reorders and negates the attitude components before applying them as this object's
            // local rotation.
            var destRot = new Quaternion(tempRot.y, -tempRot.z, -tempRot.x, tempRot.w);
            transform.localRotation = destRot;

            if (arcam != null)
            {
                // The camera is pinned to the rig's origin each frame, so only the rig rotation
                // and LookAt below orient it.
                arcam.transform.localPosition = Vector3.zero;
                arcam.transform.localRotation = Quaternion.identity;
            }

			// 카메라 포지션은 두 플레이어 사이 중앙을 바라보도록 한다. 
			_player_1 = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras (GlobalDefines.ePlayerType._1);
			_player_2 = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras (GlobalDefines.ePlayerType._2);
			if (arcam != null && _player_1 != null && _player_2 != null)
			{
				// Worked example: players at (0,0,0) and (4,0,2) give a midpoint of (2,0,1), and
				// adding Vector3.up yields a target of (2,1,1).
				Vector3 targetPos = Vector3.Lerp (_player_1.transform.position, _player_2.transform.position, 0.5f);
				targetPos = targetPos + Vector3.up;
                
				arcam.transform.LookAt (targetPos);
			}
            else if (arcam != null) {
                // With a player missing, the camera falls back to the world origin.
                arcam.transform.LookAt(Vector3.zero);
            }

            
        }
    }

    public void OnMapCardFound()
    {
        isOnceFound = true;
        isLostMap = false;
    }

    public void OnMapCardLost()
    {
        isLostMap = true;
        isOnceLost = true;
        gyro = Input.gyro;
        gyro.enabled = true;
    }

    void OnDestroy()
    {
        // The check avoids touching the container when it no longer exists during teardown.
        if (GameManagerContainer.IsThisClassExist())
        {
            GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingLost -= OnMapCardLost;
            GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingFound -= OnMapCardFound;
        }
    }



}
