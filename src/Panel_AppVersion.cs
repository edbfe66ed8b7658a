/*
 * Reads the "version" text resource, shows it as "Version " followed by the text, and stores its
 * first three dot-separated parts as integers in GameOption.appversion.
 */
using UnityEngine;

public class Panel_AppVersion : MonoBehaviour
{
	[SerializeField]
	private UILabel labelVersion;

	// Use this for initialization
	void Start ()
	{
		var txt = Resources.Load ("version") as TextAsset;
		labelVersion.text = "Version " + txt.text;

		// Needs at least three numeric parts. For example, "1.2.3" gives {1, 2, 3}, and any parts
		// after the third are ignored.
		string[] versionParts = txt.text.Split ('.');
		GameOption.appversion = new int[] {
			System.Convert.ToInt32 (versionParts [0]),
			System.Convert.ToInt32 (versionParts [1]),
			System.Convert.ToInt32 (versionParts [2])
		};
	}
}
