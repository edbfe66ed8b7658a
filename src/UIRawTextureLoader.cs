/*
 * Loads one texture per eTextureName value at Start and shows the chosen one on the UITexture.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRawTextureLoader : MonoBehaviour
{
	public enum eTextureName
	{
		Main_Bg,
		BattleMode_Bg_01,
		BattleMode_Bg_02,
		
		Max
	}

	eTextureName textureName;
	[SerializeField]
	string texture_name;
	
	List<Texture> listTexture = new List<Texture>();

	void Start ()
	{
		for(int i = 0; i < (int)eTextureName.Max; i++)
		{
			// Each resource is loaded by the enum value's name, so list index equals the enum
			// value.
			listTexture.Add(GameManagerContainer.Instance.ResourceManager.LoadTexture(((eTextureName)i).ToString()));
		}

		TextureChange(textureName);
	}
	
	/// <summary>
	/// Must run after Start, since the list is empty until then.
	/// </summary>
	public void TextureChange(eTextureName name)
	{
		GetComponent<UITexture>().mainTexture = listTexture[(int)name];

		texture_name = name.ToString();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
