/*
 * Each LateUpdate places the marker under its Igras at height zero, and Show toggles the marker's
 * first child.
 */
using UnityEngine;


public class IgrasShadowMark : MonoBehaviour
{
	public Igras _igras;


	void LateUpdate()
	{
		if (_igras)
		{
			transform.position = new Vector3(_igras.transform.position.x, 0, _igras.transform.position.z);
		}
	}

	public void Show(bool show)
	{
		transform.GetChild(0).gameObject.SetActive(show);
	}
}
