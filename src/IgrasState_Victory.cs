/*
 * Plays the victory animation and the fighter's table win sound, with the sound scaled by the
 * in-game time-scale option.
 */
using UnityEngine;
using CYVATIX.TBL;

public class IgrasState_Victory : FSMState<GlobalDefines.eFSM_Igras_State>
{
	public IgrasState_Victory() {}

	public override void Enter(object param1, object param2, object param3)
	{
		GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.victory);
		GameSoundManager.Instance.PlaySFX(GetComponent<Igras>().TableInfo._winSound, GameOption._timeScaleInGame);
	}
}
