/*
 * Keeps an in-game map toggle button in step with GameOption._isViewMap, and flips that flag and
 * the battle map on each click. It listens for StartedHighLightDirection events from Awake until
 * OnDestroy; each one fades the widgets out over one second and then deactivates them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using EventSystem;

public class Panel_MapControllerInGame : MonoBehaviour , EventSystem.Listener {
	[SerializeField]
	private UIButton button_change_map;

	[SerializeField]
	private GameObject go_FocusLostAlert;

	[SerializeField]
	private UIWidget widgets;
	
	void Awake(){
		EventSystem.Handler.RegListner (this ,  EventSystem.eType.StartedHighLightDirection);
	}

	void Start()
	{
		go_FocusLostAlert.SetActive( false );
		UpdateToggleMode();
	}

	void UpdateToggleMode()
	{
		// Only 0 counts as off; any other value shows the on sprite.
		if(GameOption._isViewMap == 0)
		{
			button_change_map.normalSprite = "Stage_Btn_Off";
		}
		else
		{
			button_change_map.normalSprite = "Stage_Btn_On";
		}
	}

	void OnDestroy(){
		EventSystem.Handler.RemoveListner (this);
	}
	#region Listener implementation

	public void OnEvent (EventSystem.Msg.Base msg)
	{
		if (msg.Type == EventSystem.eType.StartedHighLightDirection) {
			StartCoroutine (CoHide ());
		}
	}

	public void Click_ChangeMap(){
		Debug.Log ("Click_ChangeMap");
		int option = 0;

		if(GameOption._isViewMap == 0)
		{
			option = 1;
		}
		else
		{
			option = 0;
		}

		GameOption._isViewMap = option;

		// A flag of 0 maps to ChangeMap(1), and any other value maps to 2; clicking from 0 sets
		// the flag to 1 and calls ChangeMap(2).
		JiniUtilities.Singleton<BattleManager>.Instance.ChangeMap(GameOption._isViewMap == 0 ? 1 : 2);
		UpdateToggleMode();
	}
	#endregion

	IEnumerator CoHide(){
		TweenAlpha.Begin (widgets.gameObject , 1f , 0f);
		// Waiting the same second as the fade means the widgets are disabled only after they reach
		// zero alpha.
		yield return new WaitForSeconds (1f);
		widgets.gameObject.SetActive (false);
	}
}
