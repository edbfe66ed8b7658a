/*
 * Waits for a round's actions to play out and then broadcasts RoundEnded. Init caches both
 * fighters and must run before CheckingStart, because both loops read those cached references
 * every frame. CheckingStart picks a loop from the round's action types. The plain loop waits
 * until both state machines are Idle. The RangeCharge loop does the same and then also waits for
 * the current round's projectiles to clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;
using CYVATIX.TBL;

public class BattleRoundEndChecker : MonoBehaviour
{
    private Igras _igras_1;
    private Igras _igras_2;

    public void Init()
    {
        _igras_1 = Singleton<BattleManager>.Instance.GetIgras(GlobalDefines.ePlayerType._1);
        _igras_2 = Singleton<BattleManager>.Instance.GetIgras(GlobalDefines.ePlayerType._2);
    }

    public void CheckingStart(GlobalDefines.eActionType[] actionTypes)
    {
        // Needs exactly one action per player; any other length returns without starting a loop,
        // so this call never leads to a RoundEnded broadcast.
        if (actionTypes.Length != (int)GlobalDefines.ePlayerType.Max)
            return;

        // Stops a check left over from an earlier call, so only one loop can broadcast RoundEnded.
        StopAllCoroutines();

        // Counts how many players chose each action type; for example, two Charge picks give
        // counts[Charge] = 2.
        int[] counts = new int[(int)GlobalDefines.eActionType.Max];
        for (int iter = 0; iter < actionTypes.Length; ++iter)
            counts[(int)actionTypes[iter]]++;

        if (counts[(int)GlobalDefines.eActionType.RangeCharge] > 0)
            StartCoroutine(CheckLoop_RangeCharge());
        else
            StartCoroutine(CheckLoop_Normal());
    }

    IEnumerator CheckLoop_Normal()
    {
        while (true)
        {
            if (_igras_1.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_Igras_State.Idle
                && _igras_2.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_Igras_State.Idle)
            {
                break;
            }

            yield return null;
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.RoundEnded());
    }

    IEnumerator CheckLoop_RangeCharge()
    {
        while (true)
        {
            if (_igras_1.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_Igras_State.Idle
                && _igras_2.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_Igras_State.Idle)
            {
                break;
            }

            yield return null;
        }

        Table_Skill.Data.Values skillInfo_1 = _igras_1.GetSkillTableInfoInCurRound();
        Table_Skill.Data.Values skillInfo_2 = _igras_2.GetSkillTableInfoInCurRound();

        // When one side used RangeCharge and the other Evasion, the projectile wait is skipped.
        // Any other pairing waits until the projectile count, queried with ePlayerType.Max,
        // reaches zero.
        if ((skillInfo_1._attType == Table_Enum.eAttType._RangeCharge && skillInfo_2._attType == Table_Enum.eAttType._Evasion)
            || (skillInfo_1._attType == Table_Enum.eAttType._Evasion && skillInfo_2._attType == Table_Enum.eAttType._RangeCharge))
        {
            // Pass
        }
        else
        {
            while (true)
            {
                if (Singleton<BattleManager>.Instance.ProjectileManager.NumOfProjectilesInCurRound(GlobalDefines.ePlayerType.Max) == 0)
                    break;

                yield return null;
            }
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.RoundEnded());
    }
}
