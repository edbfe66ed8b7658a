/*
 * Plays a forced draw. Enter starts two coroutines together. CoDirection spawns an effect on each
 * fighter, waits 1.7 seconds, sets both HP to 0 with IgrasHpChanged broadcasts, knocks both down
 * with a fall, and then starts the slow-motion and blur coroutines. CoChangeToRoundEnding moves
 * the battle machine to RoundEnding after 5 seconds, independently of CoDirection. With both
 * fighters at 0 HP, the check in BattleState_BattleEnding makes both lose.
 */
using UnityEngine;
using System.Collections;
using JiniUtilities;

public class BattleState_ForceDraw : FSMState<GlobalDefines.eFSM_Battle_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        StartCoroutine(CoDirection());
        StartCoroutine(CoChangeToRoundEnding());
    }

    IEnumerator CoDirection()
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.StartedHighLightDirection());

        Singleton<BattleManager>.Instance.TimeScaler.DefaultTimeScale = 1f;
        Singleton<BattleManager>.Instance.TimeScaler.Set_AtDefalut();

        Igras[] igrases = Singleton<BattleManager>.Instance.Igrases;

        for (GlobalDefines.ePlayerType iter = GlobalDefines.ePlayerType._1; iter < GlobalDefines.ePlayerType.Max; ++iter)
        {
            // 벼락 이펙트 스폰
            Vector3 pos = igrases[(int)iter].transform.position;
            Singleton<ObjectPools>.Instance.SpawnEffect("ef_draw_thunder", Singleton<BattleManager>.Instance.BattleObj.transform, pos, Vector3.zero, true);
        }

        GameSoundManager.Instance.PlaySFX("ef_draw_thunder", 1f, 0f);

        yield return new WaitForSeconds(1.7f);

        for (GlobalDefines.ePlayerType iter = GlobalDefines.ePlayerType._1; iter < GlobalDefines.ePlayerType.Max; ++iter)
        {
            Igras igras = igrases[(int)iter];

            // 체력 0으로 만들어 주고
            int beforeHp = igras.Hp;
            igras.Hp = 0;
            // afterHp is fixed at 0 to match the assignment rather than read back from the
            // property.
            int afterHp = 0;

            EventSystem.Handler.Broadcast(new EventSystem.Msg.IgrasHpChanged(iter, igras.MaxHp, beforeHp, afterHp));
        }

        for (GlobalDefines.ePlayerType iter = GlobalDefines.ePlayerType._1; iter < GlobalDefines.ePlayerType.Max; ++iter)
        {
            // 넉다운 상태로 변화
            igrases[(int)iter].Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Fall);
        }

        // Both coroutines measure real time with unscaledDeltaTime, so the 0.1 slowdown does not
        // stretch their own timing.
        StartCoroutine(CoDirectionTimeScale());
        StartCoroutine(CoDirectionBlur());
    }

    IEnumerator CoDirectionTimeScale()
    {
        // Holds a time scale of 0.1 for one second of real time, then hands off to
        // Set_ForDuration_Slowly with the default already set back to 1.
        Singleton<BattleManager>.Instance.TimeScaler.Set(0.1f);

        float curTime = 0f;
        while (curTime < 1f)
        {
            yield return null;
            curTime += Time.unscaledDeltaTime;
        }

        Singleton<BattleManager>.Instance.TimeScaler.DefaultTimeScale = 1f;
        Singleton<BattleManager>.Instance.TimeScaler.Set_ForDuration_Slowly(0.1f, 0.3f, 0.5f);

    }

    /// <summary>
    /// If the main camera has no RadialBlur, this ends at once. Mathf.Lerp clamps its third
    /// argument to 1, so sharpness and darkness reach 0 after one real second and stay there for
    /// the last half second before the blur is disabled.
    /// </summary>
    IEnumerator CoDirectionBlur()
    {
        Colorful.RadialBlur blur = Camera.main.GetComponent<Colorful.RadialBlur>();
        if (blur == null)
            yield break;

        blur.enabled = true;
        float startSharpness = blur.Sharpness;
        float startDarkness = blur.Darkness;

        float curTime = 0f;
        while (curTime < 1.5f)
        {
            blur.Sharpness = Mathf.Lerp(startSharpness, 0f, curTime);
            blur.Darkness = Mathf.Lerp(startDarkness, 0f, curTime);

            yield return null;
            curTime += Time.unscaledDeltaTime;
        }

        blur.enabled = false;
    }

    IEnumerator CoChangeToRoundEnding()
    {
        yield return new WaitForSeconds(5f);

        Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.RoundEnding);
    }
}
