/*
 * Shifts the loading texture's UV rectangle right by 0.125 every 0.1 seconds, without end.
 */
using UnityEngine;
using System.Collections;

public class Panel_Wait : MonoBehaviour
{
	[SerializeField]
	UITexture	texture_loading_sheet;
	
	// Use this for initialization
	IEnumerator Start ()
	{
		float left = 0F;
		while (true) 
		{
			texture_loading_sheet.uvRect = new Rect(left, 0, 1F, 1F);
			left += 0.125F;
			
			yield return new WaitForSeconds(0.1F);
		}
	}
}
