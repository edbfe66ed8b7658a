/*
 * Forwards a click, with the GameObject it was given, to eventClick_MotiontBtn when a handler is
 * set.
 */
using UnityEngine;

public class UIMotionBtn : MonoBehaviour {

	public System.Action<GameObject> eventClick_MotiontBtn;

	public void Click_PlayAnim(GameObject obj)
	{
		if (eventClick_MotiontBtn != null)
		{
			eventClick_MotiontBtn(obj);
		}
	}
}
