/*
 * Summon-card panel whose back and battle buttons both play a click sound and load the lobby
 * scene, and whose skill button forwards to eventClick.
 */
using UnityEngine;

public class Panel_SummonCard : Panel_Base 
{
    public System.Action eventClick;
    public GameObject msgObj;
    public GameObject msgDetectedObj;
    public GameObject btnObj;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void Click_Back()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
		Application.LoadLevel("Scene_Lobby");
	}

	public void Click_Battle()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
		Application.LoadLevel("Scene_Lobby");
	}

    /// <summary>
    /// Does nothing when no handler is assigned.
    /// </summary>
    public void Click_SkillPlay()
    {
        if (eventClick != null)
            eventClick();
    }
}
