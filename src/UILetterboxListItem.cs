/*
 * List row for one letter: Start fills the labels from letter, which must be assigned before
 * Start, and a click passes that letter to eventClick, which must also be set.
 */
using UnityEngine;

public class UILetterboxListItem : Panel_Base
{
	[HideInInspector]
	public TBLetter letter;

	[SerializeField] UILabel label_desc;
	[SerializeField] UILabel label_remain;
	[SerializeField] UILabel label_point;

	public System.Action<TBLetter> eventClick;

	void Start () 
	{
		label_desc.text = letter.message;
		label_remain.text = "남은 보관 기간 \n" + letter.remain.ToString();
		label_point.text = letter.gift_point.ToString();
	}
	
	void Update () {
	
	}

	public void Click_Item()
	{
		eventClick(letter);
	}
}
