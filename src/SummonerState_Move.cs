/*
 * Move state: turns once toward the player's summoner position and walks there at three units per
 * second. On arrival it switches to Cheer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JiniUtilities;

// 소환 시 이동
public class SummonerState_Move : FSMState<GlobalDefines.eFSM_Summoner_State>
{
#region 메서드

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        GetComponentInChildren<SummonerAnimator>().PlayAnimation(GlobalDefines.SummonerAnimationType.Move);
        StartCoroutine(CoMove());
    }

    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();
    }

#endregion

#region 코루틴

    private IEnumerator CoMove()
    {
        // The target is read once at entry, so a change to it during the walk is not picked up.
        var targetPos = NativeSingleton<Terrain>.Instance.GetSummonerPosition(GetComponent<Summoner>().PlayerType);

        transform.localEulerAngles = NativeSingleton<Terrain>.Instance.GetDirection(transform.position, targetPos);   // 타겟을 향해 회전

        while (true)
        {
            var movedDistance = Time.deltaTime * 3f;

            // 목표 지점 도착
            if (movedDistance > Vector3.Distance(transform.position, targetPos))
            {
                transform.position = targetPos;
                break;
            }

            // 타겟을 향해 이동
            transform.position += transform.forward * movedDistance;
            yield return null;
        }

        Fsm.ChangeState(GlobalDefines.eFSM_Summoner_State.Cheer);
    }

#endregion
}
