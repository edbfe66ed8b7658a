/*
 * Base for popup panels. Show raises the panel and its child panels above the first UI root's
 * current top depth, adds a background behind it and can scale it in. Hiding scales it to zero and
 * can destroy it. The panel owns the background and destroys it in OnDestroy. Subclasses also get
 * helpers for a message dialog, a single wait spinner, and loading a scene behind that spinner.
 */
using UnityEngine;
using System.Collections;

public class Panel_Base : MonoBehaviour
{
	public bool showPopupAnimaiton = false;
	public bool isShow = true;

	GameObject goBackground;
	GameObject waitMessageDialog;

	float tweenDuration = 0.25f;

	/// <summary>
	/// After the delay, repositions every child UITable each frame for about tweenDuration seconds,
	/// so table layouts keep up while the scale animates.
	/// </summary>
	IEnumerator CoRepositionTable (float delay)
	{
		yield return new WaitForSeconds (delay);
		
		UITable[] tableItems = transform.GetComponentsInChildren<UITable>();
		
		float time = tweenDuration;
		int count = tableItems.Length;
		
		while (count > 0 && time > 0)
		{
			for(int i=0; i<count; ++i)
			{
				tableItems[i].Reposition();
			}
			
			yield return new WaitForEndOfFrame();
			
			time -= Time.deltaTime;
		}
	}

	protected void PlayPanelOpneAudio()
	{
	}

	public void Show (bool isShow, bool autoDestroy = false)
	{
        this.isShow = isShow;
		
		if(isShow)
		{
			this.Invoke("PlayPanelOpneAudio", 0.1f);

            int panelDepth = 0;
            int depth = NGUITools.CalculateNextDepth(UIRoot.list[0].gameObject);
            depth = NGUITools.AdjustDepth(gameObject, depth + 1);

            if (gameObject.GetComponent<UIPanel>())
            {
                gameObject.GetComponent<UIPanel>().RebuildAllDrawCalls();
                panelDepth = Mathf.Max(panelDepth, gameObject.GetComponent<UIPanel>().depth);
            }
            
            UIPanel[] childPanels = transform.GetComponentsInChildren<UIPanel>();
            foreach (UIPanel childPanel in childPanels)
            {
                depth = NGUITools.AdjustDepth(childPanel.gameObject, depth + 1);
                childPanel.RebuildAllDrawCalls();
            }

			// A new background is created on every Show(true), replacing the earlier one, and is
			// parented to this panel's parent, not to the panel.
			if(goBackground) Destroy (goBackground);
			goBackground = NGUITools.AddChild(transform.parent.gameObject, PrefabLoader.GetPrefab("UIBackground"));
            // panelDepth is the panel's own depth after adjustment, floored at zero, so the background
            // sits one layer below it. A panel at depth 12 gets a background at 11.
            goBackground.GetComponent<UIPanel>().depth = panelDepth - 1;

			if(showPopupAnimaiton)
			{
				LeanTween.cancel (gameObject);
				transform.localScale = Vector3.zero;
				LeanTween.scale (gameObject, Vector3.one, tweenDuration).setDelay(0.2f).setEase (LeanTweenType.easeOutBack).setOnComplete (this.ShowComplete).setIgnoreTimeScale (true);
				// Starts repositioning just after the 0.2 s scale delay, when the panel begins
				// growing from zero.
				StartCoroutine (CoRepositionTable (0.201f));
			}
			else
			{
				StartCoroutine(CoRepositionTable(0.1f));
			}
		}
		else 
		{
			LeanTween.cancel (gameObject);
			// Only the autoDestroy path attaches HideComplete. Without it, the panel stays alive
			// at zero scale.
			if(autoDestroy)
			{
				LeanTween.scale (gameObject, Vector3.zero, tweenDuration).setEase (LeanTweenType.easeInBack).setOnComplete (this.HideComplete).setIgnoreTimeScale (true);
			}
			else
			{
				LeanTween.scale (gameObject, Vector3.zero, tweenDuration).setEase (LeanTweenType.easeInBack).setIgnoreTimeScale (true);
			}
		}
	}
	
	protected virtual void ShowComplete ()
	{
	}
	
	protected virtual void HideComplete ()
	{
		Destroy (gameObject);
	}

    protected virtual void OnDestroy()
    {
        Destroy(goBackground);
    }

	protected GameObject ShowMessage (string message, Panel_MessageDialog.MessageType mtype = Panel_MessageDialog.MessageType.OK, Panel_MessageDialog.MessageDialogCallBack eventYESOKCallback = null, Panel_MessageDialog.MessageDialogCallBack eventNOCancelCallback = null)
	{
		GameObject dialog = NGUITools.AddChild (gameObject, PrefabLoader.GetPrefab ("Panel_MessageDialog"));
		dialog.GetComponent <Panel_MessageDialog> ().SetMessage(message, mtype, eventYESOKCallback, eventNOCancelCallback);
	
		return dialog;
	}
	
	public void ShowWaitMessage (bool show)
	{
		if (show) 
		{
			// Any earlier spinner is destroyed first, so at most one wait panel exists per panel.
			if(waitMessageDialog) Destroy (waitMessageDialog);
			waitMessageDialog = NGUITools.AddChild (gameObject, PrefabLoader.GetPrefab ("Panel_Wait"));
		} 
		else 
		{
			if(waitMessageDialog) Destroy (waitMessageDialog);
		}
	}

	protected IEnumerator CoShowScene(string sceneName)
	{
		ShowWaitMessage (true);
		yield return Application.LoadLevelAsync (sceneName);
	}
}
