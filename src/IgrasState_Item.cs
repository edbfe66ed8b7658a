/*
 * Plays an item use: the item animation, plus the item's sound and pooled effect at the fighter's
 * pose, then one second of idle before returning to the Idle state. One coroutine started on entry
 * times the whole sequence, and the state registers no event listeners.
 */
using System.Collections;
using UnityEngine;

public class IgrasState_Item : FSMState<GlobalDefines.eFSM_Igras_State>
{
    public override void Enter(object param1 = null, object param2 = null, object param3 = null)
    {
        base.Enter(param1, param2, param3);
        StartCoroutine(UseItem());
    }

    private IEnumerator UseItem()
    {
        IgrasAnimator animator = GetComponentInChildren<IgrasAnimator>();

        animator.PlayAnimation(GlobalDefines.IgrasAnimationType.item);

        // Sound and effect are skipped when the fighter has no item row; the animation and timing
        // still run.
        if (GetComponent<Igras>().ItemTableInfo != null)
            GameSoundManager.Instance.PlaySFX(GetComponent<Igras>().ItemTableInfo._sound, GameOption._timeScaleInGame, 0.0f);

        if (GetComponent<Igras>().ItemTableInfo != null)
        {
            string effectName = GetComponent<Igras>().ItemTableInfo._effect;
            Vector3 playerPosition = transform.position;
            Vector3 playerAngle = transform.eulerAngles;

            JiniUtilities.Singleton<ObjectPools>.Instance.SpawnEffect(effectName, JiniUtilities.Singleton<BattleManager>.Instance.BattleObj.transform, playerPosition, playerAngle, true);
        }
        
        yield return new WaitForSeconds(animator.GetAnimLength(GlobalDefines.IgrasAnimationType.item));

        animator.PlayAnimation(GlobalDefines.IgrasAnimationType.idle);

        yield return new WaitForSeconds(1.0f);

        Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
    }
}
