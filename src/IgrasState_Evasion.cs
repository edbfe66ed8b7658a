/*
 * Runs a fighter's evasive action, chosen by the opponent's attack type for the current round.
 * Depending on that type, the fighter waits for the opponent's charge, dodges at once, or first
 * walks forward until the fighters are close or a projectile is near and then dodges. Enter picks
 * the path, and the coroutines chain into each other, sharing the start position, the opponent
 * reference and both skill rows cached on entry. After a dodge the fighter may turn and play its
 * own skill before returning to Idle. Event handlers can cut any path short by switching to
 * KnockBack, Grabbed or Idle.
 */
using System.Collections;

using UnityEngine;


public class IgrasState_Evasion : FSMState<GlobalDefines.eFSM_Igras_State>
{
    private Igras _me = null;
    private Igras _enemy = null;
    private CYVATIX.TBL.Table_Skill.Data.Values _mySkillInfo = null;
    private CYVATIX.TBL.Table_Skill.Data.Values _enemySkillInfo = null;

    /// <summary>
    /// Position at entry; IsCollision measures how far the fighter has travelled from here.
    /// </summary>
    private Vector3 _startPos = new Vector3(0, 0, 0);
    //==================================================================================================

    // Enter.
    //=====================================================
    public override void Enter(object param1 = null, object param2 = null, object param3 = null)
    {
        base.Enter(param1, param2, param3);

        // Registered for every attack type, so a dodge can always be started by
        // ChargeAttackStarted and interrupted by a counter hit or a grab.
        EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ChargeAttackStarted);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AnimGrabEnemy);

        _me = GetComponent<Igras>();
        _enemy = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(_me.PlayerType == GlobalDefines.ePlayerType.Player1 ? GlobalDefines.ePlayerType.Player2 : GlobalDefines.ePlayerType.Player1);
        _mySkillInfo = _me.GetSkillTableInfoInCurRound();
        _enemySkillInfo = _enemy.GetSkillTableInfoInCurRound();

        // Set before the branches below call IsCollision, so at entry the travelled distance is
        // zero and only the range test can report contact.
        _startPos = transform.position;


        // Against a plain charge nothing moves yet: the dodge starts when ChargeAttackStarted
        // arrives, and AnimSkillEnded returns the fighter to Idle once its own skill finishes.
        if (_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge)
            EventSystem.Handler.RegListner(this, EventSystem.eType.AnimSkillEnded);

        else if (_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
            StartCoroutine(DodgeFromEnemy());

        else if (_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter)
        {
            // Against a counter, the fighter dodges now if it is already within combined defence
            // range; otherwise it walks forward and MoveToEnemy decides when to dodge.
            if (IsCollision() == true)
                StartCoroutine(DodgeFromEnemy());
            else
                StartCoroutine(MoveToEnemy());
        }

        else if (_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
        {
            EventSystem.Handler.RegListner(this, EventSystem.eType.AnimSkillEnded);

            // Against a ranged charge, the fighter walks toward the incoming projectile unless it
            // is already in range; AnimSkillEnded ends the state after this fighter's skill.
            if (IsCollision() == true)
                StartCoroutine(DodgeFromEnemy());
            else
                StartCoroutine(MoveToProjectile());
        }
    }

    // Exit.
    //=====================================================
    public override void Exit()
    {
        base.Exit();
        // Stops the move and dodge coroutines, which would otherwise keep moving the transform and
        // could change state again after another state has taken over.
        StopAllCoroutines();
    }

    // On Event.
    //=====================================================
    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        if(msg.Type == EventSystem.eType.ChargeAttackStarted)
        {
            StartCoroutine(DodgeFromEnemy());
        }

        else if(msg.Type == EventSystem.eType.AnimSkillEnded)
        {
            EventSystem.Msg.AnimSkillEnded skillEnded = (EventSystem.Msg.AnimSkillEnded)msg;

            // The broadcast also reaches this listener for the opponent's skills, so only the end
            // of this fighter's own skill returns it to Idle.
            if(skillEnded.pPlayerType == _me.PlayerType)
            {
                Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
            }
        }

        else if(msg.Type == EventSystem.eType.AttackHited)
        {
            EventSystem.Msg.AttackHited hitMsg = (EventSystem.Msg.AttackHited)msg;

            // Only the opponent's final counter hit knocks this fighter down, for example the hit
            // with EventIndex 2 when EventMax is 3; earlier hits, and rounds where the opponent
            // grabs, are ignored here.
            if (hitMsg.pAttacker == _enemy.PlayerType
                && _enemy.IsGrabEventInCurRound() == false
                && hitMsg.pActionType == GlobalDefines.eActionType.Counter
                && hitMsg.EventIndex + 1 == hitMsg.EventMax)
            {
                Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Fall);
            }
        }

        else if(msg.Type == EventSystem.eType.AnimGrabEnemy)
        {
            EventSystem.Msg.AnimGrabEnemy grab = (EventSystem.Msg.AnimGrabEnemy)msg;

            if(grab.pPlayerType == _enemy.PlayerType)
            {
                _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Grabbed);
            }
        }
    }
    //==================================================================================================

    // For Normal Evasion.
    //=====================================================
    private bool IsCollision()
    {
        // Contact test used by every path. It is true when the fighter has moved farther from its
        // start than the opponent stands from that start, meaning it has reached or passed the
        // opponent.
        float travelled = Mathf.Abs((transform.position - _startPos).magnitude);
        float enemyFromStart = Mathf.Abs((_enemy.transform.position - _startPos).magnitude);

        if(travelled > enemyFromStart)
            return true;

        float gapToEnemy = Mathf.Abs((_me.transform.position - _enemy.transform.position).magnitude);
        // Otherwise contact means the fighters are closer than the sum of their defence ranges;
        // ranges of 0.5 and 0.7, for example, give contact when they are less than 1.2 units
        // apart.
        float contactRange = _me.TableInfo._defRange + _enemy.TableInfo._defRange;

        if(gapToEnemy < contactRange)
            return true;

        return false;
    }
    //==================================================================================================

    private IEnumerator MoveToEnemy()
    {
        GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.move);

        while(true)
        {
            // Steps along the current facing at table speed, scaled by frame time so the speed is
            // per second.
            transform.position += transform.forward * _me.TableInfo._moveSpeed * Time.deltaTime;

            if(IsCollision() == true)
            {
                // On contact during a ranged charge, the fighter attacks instead of dodging.
                // DodgeFromEnemy also starts this walk in that case, so the walk ends in an
                // attack.
                if (_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
                {
                    _me.transform.eulerAngles = JiniUtilities.NativeSingleton<Terrain>.Instance.GetDirection(_me.transform.position, _enemy.transform.position);

                    EventSystem.Handler.Broadcast(new EventSystem.Msg.EvasionAttackStarted(_me.PlayerType));

                    _me.PlaySkill(_mySkillInfo);
                }

                else
                    StartCoroutine(DodgeFromEnemy());

                break;
            }

            yield return null;
        }
    }

    private IEnumerator MoveToProjectile()
    {
        GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.move);

        while (true)
        {
            transform.position += transform.forward * _me.TableInfo._moveSpeed * Time.deltaTime;

            // Stops either on contact with the opponent or when the collision checker reports a
            // projectile for this fighter with the 1.0f argument, where Idle passes 0.0f.
            if (IsCollision() == true || JiniUtilities.Singleton<BattleManager>.Instance.CollisionChecker.GetCollisionProjectile(_me.PlayerType, 1.0f) != null)
            {
                StartCoroutine(DodgeFromEnemy());
                break;
            }

            yield return null;
        }
    }

    private IEnumerator DodgeFromEnemy()
    {
        IgrasAnimator anim = GetComponentInChildren<IgrasAnimator>();
        anim.PlayAnimation(GlobalDefines.IgrasAnimationType.eva);

        // The slide lasts exactly as long as the evasion animation, so movement and animation
        // finish together.
        float maxTime = anim.GetAnimLength(GlobalDefines.IgrasAnimationType.eva);

        Vector3 startPos = transform.position; // For 연산.
        Vector3 targetPos = Vector3.zero;
        float targetAngle = 0;

        // Searches for an in-bounds landing point 2.3 units away, angled to either side of the
        // facing. It tries 55 degrees first, then 52, 49 and 46, taking a random side first and
        // the other side second, so there are at most eight candidates.
        float angleOffset = 55;
        while(angleOffset >= 45)
        {
            float[] angles = new float[2] { transform.eulerAngles.y - angleOffset, transform.eulerAngles.y + angleOffset };

            // 1) First attempt.
            int side = Random.Range(0, 2);

            // Unity yaw 0 faces +z, so sine gives the x offset and cosine the z offset; facing yaw
            // 0 at -55 degrees, for example, the point lies about (-1.88, 0, 1.32) away.
            targetPos.x = transform.position.x + Mathf.Sin(angles[side] * Mathf.Deg2Rad) * 2.3f;
            targetPos.z = transform.position.z + Mathf.Cos(angles[side] * Mathf.Deg2Rad) * 2.3f;

            if(JiniUtilities.NativeSingleton<Terrain>.Instance.IsInBounds(targetPos) == true)
            {
                targetAngle = angles[side];
                break;
            }


            // 2) Second attempt.
            side = side == 0 ? 1 : 0;

            targetPos.x = transform.position.x + Mathf.Sin(angles[side] * Mathf.Deg2Rad) * 2.3f;
            targetPos.z = transform.position.z + Mathf.Cos(angles[side] * Mathf.Deg2Rad) * 2.3f;

            if (JiniUtilities.NativeSingleton<Terrain>.Instance.IsInBounds(targetPos) == true)
            {
                targetAngle = angles[side];
                break;
            }

            // If none of the eight points is in bounds, the loop ends at 43 with targetAngle at 0
            // and targetPos at the last candidate; the per-frame clamp below still keeps the
            // fighter within the terrain edges.
            angleOffset -= 3;
        }

       
        transform.eulerAngles = new Vector3(0.0f, targetAngle, 0.0f);


        float curTime = 0.0f;
        while(curTime < maxTime)
        {
            // Interpolates from the fixed start by the elapsed fraction. Time is added after the
            // yield, so the last frame drawn comes just before the fraction reaches 1.
            transform.position = Vector3.Lerp(startPos, targetPos, curTime / maxTime);

            if(transform.position.x < JiniUtilities.NativeSingleton<Terrain>.Instance.Left)
                transform.position = new Vector3(JiniUtilities.NativeSingleton<Terrain>.Instance.Left, 0.0f, transform.position.z);
            else if(transform.position.x > JiniUtilities.NativeSingleton<Terrain>.Instance.Right)
                transform.position = new Vector3(JiniUtilities.NativeSingleton<Terrain>.Instance.Right, 0.0f, transform.position.z);

            // Top is the lower z limit and Bottom the upper one, per these comparisons; clamping
            // also forces y to 0.
            if (transform.position.z < JiniUtilities.NativeSingleton<Terrain>.Instance.Top)
                transform.position = new Vector3(transform.position.x, 0.0f, JiniUtilities.NativeSingleton<Terrain>.Instance.Top);
            else if (transform.position.z > JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom)
                transform.position = new Vector3(transform.position.x, 0.0f, JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom);

            yield return null;

            curTime += Time.deltaTime;
        }

        // When my skill is attack, move attack.
        if (_enemySkillInfo == null || _enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge || _enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter)
        {
            // After dodging a charge or counter, the fighter turns toward the opponent and
            // announces its counter-attack before playing its own skill.
            _me.transform.eulerAngles = JiniUtilities.NativeSingleton<Terrain>.Instance.GetDirection(_me.transform.position, _enemy.transform.position);
            
            EventSystem.Handler.Broadcast(new EventSystem.Msg.EvasionAttackStarted(_me.PlayerType));

            _me.PlaySkill(_mySkillInfo);

            GlobalDefines.IgrasAnimationType meSkillAnimType = _me.Animator.GetSkillAnim(_me.GetSkillTableInfoInCurRound());
            float meSkillAnimLength = _me.Animator.GetAnimLength(meSkillAnimType);

            // Waits the length of the animation picked for the skill, so Idle follows only after
            // it has played out.
            yield return new WaitForSeconds(meSkillAnimLength);

            _me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
        }

        else if(_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
        {
            // Against another evasion neither side attacks, so the fighter just returns to Idle.
            Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
        }

        else if(_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
        {
            _me.transform.eulerAngles = JiniUtilities.NativeSingleton<Terrain>.Instance.GetDirection(_me.transform.position, _enemy.transform.position);
           
            // After dodging a ranged charge, the fighter attacks at once if it is in range;
            // otherwise it walks toward the opponent, and MoveToEnemy attacks on contact.
            if(IsCollision() == true)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.EvasionAttackStarted(_me.PlayerType));

                _me.PlaySkill(_mySkillInfo);
            }

            else
            {
                StartCoroutine(MoveToEnemy());
            }
        }
    }
    //==================================================================================================
}
