/*
 * Lose state: plays the lose animation. It has no outgoing transition of its own.
 */
using UnityEngine;
using JiniUtilities;

public class SummonerState_Lose : FSMState<GlobalDefines.eFSM_Summoner_State>
{
#region 메서드

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        GetComponentInChildren<SummonerAnimator>().PlayAnimation(GlobalDefines.SummonerAnimationType.Lose);
    }

    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();
    }

#endregion
}
