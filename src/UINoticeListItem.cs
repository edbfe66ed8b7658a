/*
 * List row for one notice that shows its banner and passes the notice to eventClick on click. A
 * downloaded banner is stored back on the notice, so later rows for the same notice reuse it.
 */
using UnityEngine;
using System.Collections;

public class UINoticeListItem : Panel_Base
{
	[SerializeField] UITexture texture_notice_banner;

	[HideInInspector]
	public TBNotice notice;

	public System.Action<TBNotice> eventClick;

	void Start () 
	{
		// Downloads only when no texture is cached and a URL exists; with neither, the else branch
		// assigns the null texture.
		if (notice.texture_banner == null && !string.IsNullOrEmpty(notice.banner_url))
		{
			StartCoroutine(CoDownloadImage(notice.banner_url));
		}
		else
		{
			texture_notice_banner.mainTexture = notice.texture_banner;
		}
	}

	void Update () 
	{

	}
	
	IEnumerator CoDownloadImage(string url)
	{
		ShowWaitMessage(true);
		
		WWW www = new WWW(url);
		yield return www;
		
		// On a download error the banner stays unchanged, and the wait message is still hidden
		// below.
		if (www.isDone)
		{
			if (www.error == null)
			{
				notice.texture_banner = www.texture;
				texture_notice_banner.mainTexture = www.texture;
			}
		}
		
		www.Dispose();
		
		ShowWaitMessage(false);
	}

	public void Click_Item()
	{
		eventClick(notice);
	}
}
