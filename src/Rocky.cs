/*
 * Loads the rocky model as a hidden child when created. StartDirection shows the model at the
 * world origin with an effect, waits three seconds, then hides it with the same effect again.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;

public class Rocky : MonoBehaviour
{
#region 멤버 변수

    private GameObject _model;

#endregion

#region 메서드

	private void Awake()
	{
		//모델 로드 후 비활성화
		_model = GameManagerContainer.Instance.ResourceManager.LoadIgras("rocky", transform, false, true, false, GlobalDefines.ePlayerType._1);
		_model.SetActive(false);
	}

	public void StartDirection()
    {
        // Stops any direction already running, so a second call restarts the three-second sequence
        // instead of overlapping it.
        StopAllCoroutines();
        StartCoroutine(CoDirection());
    }

#endregion

#region 코루틴

    private IEnumerator CoDirection()
    {
        _model.SetActive(true);

        transform.position = Vector3.zero;
        Singleton<ObjectPools>.Instance.SpawnEffect("ef_1item_use_008", transform, Vector3.zero, Vector3.zero, true);

        yield return new WaitForSeconds(3);

         _model.SetActive(false);
        Singleton<ObjectPools>.Instance.SpawnEffect("ef_1item_use_008", transform, Vector3.zero, Vector3.zero, true);
    }

#endregion
}
