/*
 * A message popup. SetMessage stores its text, button set and callbacks, and Start applies them,
 * so SetMessage must run before the first frame, as ShowMessage does right after creating it. OK
 * hides Yes and No, YESNO hides OK, and WAIT hides all three. Each click runs its callback, if one
 * is set, and then destroys the dialog.
 */
using UnityEngine;

public class Panel_MessageDialog : Panel_Base
{
	public enum MessageType
	{
		OK, YESNO, WAIT,
	}
	
	
	public UILabel labelMessage;
	public GameObject btnOK;
	public GameObject btnYes;
	public GameObject btnNo;
	
	MessageType messagetype;
	string msg;
	public delegate void MessageDialogCallBack ();
	MessageDialogCallBack eventOKYesCallback;
	MessageDialogCallBack eventNoCancelCallback;
	
	void Start ()
	{
		labelMessage.text = msg;
		
		if (messagetype == MessageType.OK) 
		{
			btnYes.SetActive(false);
			btnNo.SetActive(false);
		} 
		else if(messagetype == MessageType.YESNO) 
		{
			btnOK.SetActive(false);
		} 
		else if(messagetype == MessageType.WAIT) 
		{
			btnOK.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
		}
	}
	
	public void SetMessage(string msg, MessageType messagetype, MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
	{
		this.msg = msg;
		this.messagetype = messagetype;
		this.eventOKYesCallback = eventOKYesCallback;
		this.eventNoCancelCallback = eventNoCancelCallback;
	}
	
	
	
	public void Click_OK ()
	{
		GameSoundManager.Instance.PlaySFX (GameSoundManager.GameSound.snd_ui_btn, 1F, 0, true);
		
		// The callback runs before Destroy, so it can still use the dialog.
		if(eventOKYesCallback != null) eventOKYesCallback ();
		Destroy (gameObject);
	}

	public void Click_Cancel ()
	{
		GameSoundManager.Instance.PlaySFX (GameSoundManager.GameSound.snd_ui_btn, 1F, 0, true);
		
		if(eventNoCancelCallback != null) eventNoCancelCallback ();
		Destroy (gameObject);
	}
}
