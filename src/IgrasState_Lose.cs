/*
 * The lose state only runs the base FSMState entry and starts nothing else.
 */
using UnityEngine;
using CYVATIX.TBL;

public class IgrasState_Lose : FSMState<GlobalDefines.eFSM_Igras_State>
{
	public IgrasState_Lose() {}

	public override void Enter(object param1, object param2, object param3)
	{
		base.Enter(param1, param2, param3);
	}
}
