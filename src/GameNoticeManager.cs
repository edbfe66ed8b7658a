/*
 * Holds the list of notices and loads their banner and main images, caching each downloaded file
 * in the app's persistent data folder. Both image coroutines follow one pattern: the text after
 * the last slash of the URL names the cache file. A cached file is decoded directly; otherwise the
 * URL is downloaded, the texture assigned, and the bytes written to the cache. Both must be run
 * with StartCoroutine, and a null URL leaves the notice unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;
using System.IO;

public class GameNoticeManager : MonoSingleton<GameNoticeManager> {

    private List<TBNotice> noticeList = new List<TBNotice>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public IEnumerator AddNoticeBanner(TBNotice notice)
    {
        char[] delimiterChars = { '/' };

        if (notice.banner_url != null)
        {
            string[] names = notice.banner_url.Split(delimiterChars);

            // The cache key is only the final path segment, so two URLs ending in the same file
            // name read the same cached file.
            string fileName = names[names.Length - 1];
            string fullFilePath = Application.persistentDataPath + "/" + fileName;
            if (File.Exists(fullFilePath))
            {
                var fileData = File.ReadAllBytes(fullFilePath);
                // The 2 by 2 size is a placeholder; LoadImage resizes the texture to fit the
                // decoded image.
                var tex = new Texture2D(2, 2);
                tex.LoadImage(fileData);
                notice.texture_banner = tex;
            }
            else
            {
                WWW www = new WWW(notice.banner_url);

                yield return www;

                // On a failed download nothing is assigned or cached, so the next call tries the
                // network again.
                if (www.isDone && www.error == null)
                {
                    notice.texture_banner = www.texture;

                    File.WriteAllBytes(fullFilePath, www.bytes);
                }

                www.Dispose();
            }
        }
    }

    public IEnumerator AddNoticeImage(TBNotice notice)
    {
        char[] delimiterChars = { '/' };

        if (notice.image_url != null)
        {
            string[] names = notice.image_url.Split(delimiterChars);

            string fileName = names[names.Length - 1];
            string fullFilePath = Application.persistentDataPath + "/" + fileName;

            if (File.Exists(fullFilePath))
            {
                var fileData = File.ReadAllBytes(fullFilePath);
                var tex = new Texture2D(2, 2);
                tex.LoadImage(fileData);
                notice.texture_image = tex;
            }
            else
            {
                WWW www = new WWW(notice.image_url);

                yield return www;

                if (www.isDone && www.error == null)
                {
                    notice.texture_image = www.texture;

                    File.WriteAllBytes(fullFilePath, www.bytes);
                }

                www.Dispose();
            }
        }
    }

    public void AddNotice(TBNotice notice)
    {
        noticeList.Add(notice);
    }

    public TBNotice[] GetNotice()
    {
        return noticeList.ToArray();
    }

    public void RemoveNoticeAll()
    {
        noticeList.Clear();
    }

    /// <summary>
    /// Replaces every entry that has the same id, not just the first, with the given notice.
    /// </summary>
    public void SetNoticeID(TBNotice _notice)
    {
        for (int i = 0; i < noticeList.Count; i++)
        {
            if (noticeList[i].id == _notice.id)
            {
                noticeList[i] = _notice;
            }
        }
    }

    /// <summary>
    /// Returns the first notice with the id, or null when none matches.
    /// </summary>
    public TBNotice GetNoticeID(int _id)
    {
        foreach (TBNotice notice in noticeList)
        {
            if (notice.id == _id)
            {
                return notice;
            }
        }
        return null;
    }
    /// <summary>
    /// Updates only the first matching notice. An unknown id changes nothing.
    /// </summary>
    public void SetShowAgain(int notice_id, bool show_again = false)
    {
        foreach (TBNotice notice in noticeList)
        {
            if (notice.id == notice_id)
            {
                notice.SetShowAgain(show_again);
                break;
            }
        }
    }
}
