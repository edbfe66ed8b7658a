/*
 * Runs the fighting phase of a round. Enter turns each fighter toward the other, switches each
 * into the state that matches its skill's attack type, precomputes damage, flags fighters that
 * will die, and hands the action list to the BattleRoundEndChecker on the same object. Hit events
 * then reach OnEvent, which applies damage in slices through DoDamage and plays effects and
 * sounds; RoundEnded moves the battle machine to RoundEnding. The four per-player arrays are
 * shared state: CalculateDamage resets them on each Enter and DoDamage advances them per hit, so
 * they must be reset before any hit of the round arrives.
 */
using UnityEngine;
using JiniUtilities;
using CYVATIX.TBL;

public class BattleState_Battle : FSMState<GlobalDefines.eFSM_Battle_State>
{
    /// <summary>
    /// Full damage each attacker deals to the other fighter this round, indexed by attacker; it is
    /// zero when the matchup nullifies the attack.
    /// </summary>
    private int[] _damage = new int[(int)GlobalDefines.ePlayerType.Max];
    /// <summary>
    /// Damage each attacker has already applied this round, so the final hit can apply exactly what
    /// remains.
    /// </summary>
    private int[] _calculatedDamage = new int[(int)GlobalDefines.ePlayerType.Max];
    /// <summary>
    /// Number of hits each attacker's skill has this round, taken from GetAttackCountInCurRound.
    /// </summary>
    private int[] _attackCount = new int[(int)GlobalDefines.ePlayerType.Max];
    /// <summary>
    /// Hits each attacker has landed so far; DoDamage compares this with _attackCount to find the
    /// final hit.
    /// </summary>
    private int[] _attackedCount = new int[(int)GlobalDefines.ePlayerType.Max];
    
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        // 배틀 종료 기다리기, 데미지 계산
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundEnded);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ThrowHited);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ProjectileHited);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AnimThrowEnemy);

        // Players with no skill, or with an attack type outside the switch below, keep the enum's
        // default value in this array.
        GlobalDefines.eActionType[] actionTypes = new GlobalDefines.eActionType[(int)GlobalDefines.ePlayerType.Max];

        Igras[] igrases = Singleton<BattleManager>.Instance.Igrases;
        Table_Enum.eAttType[] attTypes = new Table_Enum.eAttType[(int)GlobalDefines.ePlayerType.Max];
        for (GlobalDefines.ePlayerType iter = GlobalDefines.ePlayerType._1; iter < GlobalDefines.ePlayerType.Max; ++iter)
        {
            Igras igras = igrases[(int)iter];
            // Any player other than _1 is paired with _1, so the loop assumes exactly two
            // fighters.
            Igras enemyIgras = igrases[(int)(iter == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1)];

            // 시작할때 상대 바라보기
            igras.transform.eulerAngles = NativeSingleton<Terrain>.Instance.GetDirection(igras.transform.position, enemyIgras.transform.position);

            Table_Skill.Data.Values skill = igras.GetSkillTableInfoInCurRound();

            if (skill != null)
            {
                // 각 캐릭터 상태 전환
                switch (skill._attType)
                {
                    case Table_Enum.eAttType._Charge:
                        actionTypes[(int)iter] = GlobalDefines.eActionType.Charge;
                        igras.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Charge);
                        break;
                    case Table_Enum.eAttType._Counter:
                        actionTypes[(int)iter] = GlobalDefines.eActionType.Counter;
                        igras.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Counter);
                        break;
                    case Table_Enum.eAttType._Evasion:
                        actionTypes[(int)iter] = GlobalDefines.eActionType.Evasion;
                        igras.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Evasion);
                        break;
                    case Table_Enum.eAttType._RangeCharge:
                        actionTypes[(int)iter] = GlobalDefines.eActionType.RangeCharge;
                        igras.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.RangeCharge);
                        break;
                    default:
                        break;
                }

                // The raw attack type, or _None when there is no skill, is kept for the
                // Counter/Evasion pairing check that follows damage calculation.
                attTypes[(int)iter] = skill._attType;
            }
            else
            {
                attTypes[(int)iter] = Table_Enum.eAttType._None;
            }
        }

        // Runs before the end checker starts, so hit events this round find fresh damage totals
        // and zeroed counters.
        CalculateDamage();

        // Both Counter or both Evasion are the pairings in which CalculateDamage gives each side
        // zero damage; only these pairings broadcast ShowBallonUI.
        if ((attTypes[(int)GlobalDefines.ePlayerType._1] == Table_Enum.eAttType._Counter && attTypes[(int)GlobalDefines.ePlayerType._2] == Table_Enum.eAttType._Counter)
            || (attTypes[(int)GlobalDefines.ePlayerType._1] == Table_Enum.eAttType._Evasion && attTypes[(int)GlobalDefines.ePlayerType._2] == Table_Enum.eAttType._Evasion))
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.ShowBallonUI());
        }

        for (GlobalDefines.ePlayerType iter = GlobalDefines.ePlayerType._1; iter < GlobalDefines.ePlayerType.Max; ++iter)
        {
            Igras igras = igrases[(int)iter];
            Igras enemyIgras = igrases[(int)(iter == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1)];

            // Compares HP with the opponent's whole precomputed damage: HP 30 against 30 damage
            // sets the flag, while HP 31 clears it. AnimThrowEnemy reads this flag to play the die
            // sound.
            if (igras.Hp <= _damage[(int)enemyIgras.PlayerType])
            {
                igras.IsGoingToDieInThisTurn = true;
            }
            else
            {
                igras.IsGoingToDieInThisTurn = false;
            }
        }

        // GetComponent finds the checker on this GameObject; the action array has one entry per
        // player, which the checker requires or it ignores the call.
        GetComponent<BattleRoundEndChecker>().CheckingStart(actionTypes);
    }

    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.RoundEnded)
        {
            // RoundEnded comes from BattleRoundEndChecker once the round has played out.
            Fsm.ChangeState(GlobalDefines.eFSM_Battle_State.RoundEnding);
        }
        else if (msg.Type == EventSystem.eType.AttackHited)
        {
            EventSystem.Msg.AttackHited attackHited = msg as EventSystem.Msg.AttackHited;

            // The defender's skill decides whether this hit counts.
            Igras enemyIgras = Singleton<BattleManager>.Instance.GetIgras(attackHited.pAttacker == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);
            Table_Skill.Data.Values skill = enemyIgras.GetSkillTableInfoInCurRound();

            // A plain Att lands, with damage, effect and sound, only against no skill, Charge or
            // Counter. Against Evasion or RangeCharge nothing happens at all.
            if (attackHited.pActionType == GlobalDefines.eActionType.Att)
            {
                if (skill == null
                    || skill._attType == Table_Enum.eAttType._Charge
                    || skill._attType == Table_Enum.eAttType._Counter)
                {
                    DoDamage(attackHited.pAttacker);
                    PlayHitEffect_SkillAttack(attackHited.pAttacker, attackHited.EventIndex);
                    PlayHitSFX_SkillAttack(attackHited.pAttacker, attackHited.EventIndex);
                }
            }
            else if (attackHited.pActionType == GlobalDefines.eActionType.Evasion)
            {
                // An Evasion action loses its damage only against Counter, yet its effect and
                // sound always play.
                if (skill == null || skill._attType != Table_Enum.eAttType._Counter)
                    DoDamage(attackHited.pAttacker);

                PlayHitEffect_SkillAttack(attackHited.pAttacker, attackHited.EventIndex);
                PlayHitSFX_SkillAttack(attackHited.pAttacker, attackHited.EventIndex);
            }
            else
            {
                // Every other action type always deals damage and plays its effect and sound.
                DoDamage(attackHited.pAttacker);

                PlayHitEffect_SkillAttack(attackHited.pAttacker, attackHited.EventIndex);
                PlayHitSFX_SkillAttack(attackHited.pAttacker, attackHited.EventIndex);
            }
        }
        else if (msg.Type == EventSystem.eType.ThrowHited)
        {
            EventSystem.Msg.ThrowHited throwHited = msg as EventSystem.Msg.ThrowHited;

            // The thrower is the attacker, so its damage slice goes to the other fighter.
            DoDamage(throwHited.pThrower);

            PlayHitEffect_Fall(throwHited.pThrower);
            PlayHitSFX_Fall(throwHited.pThrower);
        }
        else if (msg.Type == EventSystem.eType.ProjectileHited)
        {
            EventSystem.Msg.ProjectileHited projectileHited = msg as EventSystem.Msg.ProjectileHited;

            // Damage is credited to the projectile's thrower and shares that player's slice
            // counters with its melee hits.
            DoDamage(projectileHited.pProjectile.Thrower.PlayerType);

            PlayHitEffect_Projectile(projectileHited.pProjectile);
            PlayHitSFX_Projectile(projectileHited.pProjectile);
        }

		if (msg.Type == EventSystem.eType.AnimThrowEnemy)
		{
			EventSystem.Msg.AnimThrowEnemy animThrow = msg as EventSystem.Msg.AnimThrowEnemy;

            // The thrown fighter is the one opposite pPlayerType; its die sound plays here when
            // Enter flagged it as dying this turn.
            Igras enemyIgras = Singleton<BattleManager>.Instance.GetIgras(animThrow.pPlayerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);
			if (enemyIgras.IsGoingToDieInThisTurn)
			{
				GameSoundManager.Instance.PlaySFX(enemyIgras.TableInfo._dieSound, GameOption._timeScaleInGame, 0f);
			}
		}
    }

    /// <summary>
    /// Fills the four per-player arrays for the round. A player gets zero damage if it has no skill
    /// or if the opponent's attack type nullifies its own. Otherwise damage is its Att minus the
    /// opponent's Def, doubled with IsDoubleDamage and floored at zero. For example, Att 50, Def 20
    /// and double damage give (50 - 20) * 2 = 60, while Att 10 against Def 20 gives -10, which is
    /// clamped to 0.
    /// </summary>
    void CalculateDamage()
    {
        Igras[] igrases = Singleton<BattleManager>.Instance.Igrases;

        for (GlobalDefines.ePlayerType iter = GlobalDefines.ePlayerType._1; iter < GlobalDefines.ePlayerType.Max; ++iter)
        {
            Igras self = igrases[(int)iter];
            Igras enemy = igrases[(int)(iter == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1)];

            Table_Skill.Data.Values selfSkill = self.GetSkillTableInfoInCurRound();
            Table_Skill.Data.Values enemySkill = enemy.GetSkillTableInfoInCurRound();

            _attackedCount[(int)iter] = 0;
            // The counters and hit count are set before the skill checks, so they are reset even
            // for players whose damage ends up zero.
            _attackCount[(int)iter] = self.GetAttackCountInCurRound();
            _calculatedDamage[(int)iter] = 0;

            if (selfSkill == null)
            {
                _damage[(int)iter] = 0;
                continue;
            }

            // Nullifying matchups are: Charge by Evasion or RangeCharge; Counter by Charge,
            // Counter or RangeCharge; Evasion by Counter or Evasion; RangeCharge by Evasion. The
            // ?. operator makes a missing enemy skill compare unequal, so it never nullifies, and
            // other attack types go straight to the formula.
            if (selfSkill._attType == Table_Enum.eAttType._Charge)
            {
                if (enemySkill?._attType == Table_Enum.eAttType._Evasion
                    || enemySkill?._attType == Table_Enum.eAttType._RangeCharge)
                {
                    _damage[(int)iter] = 0;
                    continue;
                }
            }
            else if (selfSkill._attType == Table_Enum.eAttType._Counter)
            {
                if (enemySkill?._attType == Table_Enum.eAttType._Charge
                    || enemySkill?._attType == Table_Enum.eAttType._Counter
                    || enemySkill?._attType == Table_Enum.eAttType._RangeCharge)
                {
                    _damage[(int)iter] = 0;
                    continue;
                }
            }
            else if (selfSkill._attType == Table_Enum.eAttType._Evasion)
            {
                if (enemySkill?._attType == Table_Enum.eAttType._Counter
                    || enemySkill?._attType == Table_Enum.eAttType._Evasion)
                {
                    _damage[(int)iter] = 0;
                    continue;
                }
            }
            else if (selfSkill._attType == Table_Enum.eAttType._RangeCharge)
            {
                if (enemySkill?._attType == Table_Enum.eAttType._Evasion)
                {
                    _damage[(int)iter] = 0;
                    continue;
                }
            }

            _damage[(int)iter] = self.GetStatus(GlobalDefines.eStatusType.Att) - enemy.GetStatus(GlobalDefines.eStatusType.Def);
            if (self.IsDoubleDamage)
                _damage[(int)iter] *= 2;

            if (_damage[(int)iter] < 0)
                _damage[(int)iter] = 0;
        }
    }

    /// <summary>
    /// Applies one hit of the attacker's precomputed damage to the other fighter. Every hit except
    /// the last applies _damage / _attackCount with integer division, and the last applies whatever
    /// remains, so the hits sum to _damage once the final hit lands. For example, 10 damage over 3
    /// hits applies 3, then 3, then 10 - 6 = 4.
    /// </summary>
    void DoDamage(GlobalDefines.ePlayerType attackerPlayerType)
    {
        Igras enemyIgras = Singleton<BattleManager>.Instance.GetIgras(attackerPlayerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);

        int divideDamage = 0;
        // With a hit count of 0 or 1, the first hit takes the else branch, so there is no division
        // and all the damage lands at once. Hits past the count also take that branch and apply
        // the remainder, which is 0 once the total has been reached.
        if (_attackedCount[(int)attackerPlayerType] + 1 < _attackCount[(int)attackerPlayerType])
        {
            divideDamage = _damage[(int)attackerPlayerType] / _attackCount[(int)attackerPlayerType];
        }
        else
        {
            // 마지막 히트에는 계산된 데미지만 까자
            divideDamage = _damage[(int)attackerPlayerType] - _calculatedDamage[(int)attackerPlayerType];
        }

        _calculatedDamage[(int)attackerPlayerType] += divideDamage;

        int beforeHp = enemyIgras.Hp;
        enemyIgras.Hp -= divideDamage;
        // afterHp is read back from the Hp property rather than computed, so it reflects anything
        // the setter does to the value.
        int afterHp = enemyIgras.Hp;

        _attackedCount[(int)attackerPlayerType]++;

        // Listeners receive the defender's max HP and its HP before and after this hit.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.IgrasHpChanged(enemyIgras.PlayerType, enemyIgras.MaxHp, beforeHp, afterHp));
    }

    /// <summary>
    /// The hit index selects a position and an effect name from the attacker's skill arrays; an
    /// out-of-range index falls back to _None and an empty name. The effect spawns at the
    /// attacker's special position with the attacker's rotation, passing BattleObj's transform.
    /// </summary>
    void PlayHitEffect_SkillAttack(GlobalDefines.ePlayerType attackerPlayerType ,int index)
    {
        Igras attackIgras = Singleton<BattleManager>.Instance.GetIgras(attackerPlayerType);

        Table_Skill.Data.Values skill = attackIgras.GetSkillTableInfoInCurRound();
        if (skill == null)
            return;

        Table_Enum.eIgrasSpecialPositionType hitPosition = index >= 0 && index < skill._hitPosition.Length ? skill._hitPosition[index] : Table_Enum.eIgrasSpecialPositionType._None;
        string hitEffect = index >= 0 && index < skill._hitEffects.Length ? skill._hitEffects[index] : string.Empty;

        Vector3 pos = attackIgras.GetSpecialPos(hitPosition);
        Vector3 ang = attackIgras.transform.eulerAngles;

        Singleton<ObjectPools>.Instance.SpawnEffect(hitEffect
            , Singleton<BattleManager>.Instance.BattleObj.transform
            , pos
            , ang
            , true
        );
    }

    /// <summary>
    /// Spawns the thrower's _fallEffect at the thrower's own position and rotation.
    /// </summary>
    void PlayHitEffect_Fall(GlobalDefines.ePlayerType throwerPlayerType)
    {
        Igras throwerIgras = Singleton<BattleManager>.Instance.GetIgras(throwerPlayerType);

        Vector3 pos = throwerIgras.transform.position;
        Vector3 ang = throwerIgras.transform.eulerAngles;

        Singleton<ObjectPools>.Instance.SpawnEffect(throwerIgras.TableInfo._fallEffect
            , Singleton<BattleManager>.Instance.BattleObj.transform
            , pos
            , ang
            , true
        );
    }

    /// <summary>
    /// Places the effect in front of the defender at its _defRange, raised by the projectile's
    /// height. For example, a defender at the origin facing +z, with _defRange 1.5 and projectile y
    /// 2, gives (0, 2, 1.5).
    /// </summary>
    void PlayHitEffect_Projectile(Projectile projectile)
    {
        Igras enemyIgras = Singleton<BattleManager>.Instance.GetIgras(projectile.Thrower.PlayerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);

        if (projectile == null)
            return;

        Vector3 pos = enemyIgras.transform.position;
        pos += enemyIgras.transform.forward * enemyIgras.TableInfo._defRange;
        pos += new Vector3(0f, projectile.transform.position.y, 0f);
        Vector3 ang = projectile.transform.eulerAngles;

        Singleton<ObjectPools>.Instance.SpawnEffect(projectile.TableInfo._hitEffect
            , Singleton<BattleManager>.Instance.BattleObj.transform
            , pos
            , ang
            , true
        );
    }

    /// <summary>
    /// Plays the attacker's table hit sound, then a scream if the defender still has HP above 0, or
    /// its die sound otherwise.
    /// </summary>
    void PlayHitSFX_NorAttack(GlobalDefines.ePlayerType attackerPlayerType)
    {
        Igras attackIgras = Singleton<BattleManager>.Instance.GetIgras(attackerPlayerType);
        Igras enemyIgras = Singleton<BattleManager>.Instance.GetIgras(attackerPlayerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);

        GameSoundManager.Instance.PlaySFX(attackIgras.TableInfo._hitSound, GameOption._timeScaleInGame, 0f);

        if (enemyIgras.Hp > 0)
        {
            // Integer Random.Range excludes its upper bound, so idx is a valid _screamSound index
            // whenever the array is not empty.
            int idx = Random.Range(0, enemyIgras.TableInfo._screamSound.Length);
            GameSoundManager.Instance.PlaySFX(enemyIgras.TableInfo._screamSound[idx], GameOption._timeScaleInGame, 0f);
        }
        else
        {
            GameSoundManager.Instance.PlaySFX(enemyIgras.TableInfo._dieSound, GameOption._timeScaleInGame, 0f);
        }
    }

    /// <summary>
    /// Follows the same pattern as the plain version, but the hit sound comes from the skill by hit
    /// index. An out-of-range index skips only that sound, while a missing skill skips everything.
    /// </summary>
    void PlayHitSFX_SkillAttack(GlobalDefines.ePlayerType attackerPlayerType, int index)
    {
        Igras attackIgras = Singleton<BattleManager>.Instance.GetIgras(attackerPlayerType);
        Igras enemyIgras = Singleton<BattleManager>.Instance.GetIgras(attackerPlayerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);

        Table_Skill.Data.Values skill = attackIgras.GetSkillTableInfoInCurRound();
        if (skill == null)
            return;

        if (index >= 0 && index < skill._hitSound.Length)
            GameSoundManager.Instance.PlaySFX(skill._hitSound[index], GameOption._timeScaleInGame, 0f);

        if (enemyIgras.Hp > 0)
        {
            int idx = Random.Range(0, enemyIgras.TableInfo._screamSound.Length);
            GameSoundManager.Instance.PlaySFX(enemyIgras.TableInfo._screamSound[idx], GameOption._timeScaleInGame, 0f);
        }
        else
        {
            GameSoundManager.Instance.PlaySFX(enemyIgras.TableInfo._dieSound, GameOption._timeScaleInGame, 0f);
        }
    }

    void PlayHitSFX_Fall(GlobalDefines.ePlayerType throwerPlayerType)
    {
        Igras throwerIgras = Singleton<BattleManager>.Instance.GetIgras(throwerPlayerType);
        Igras enemyIgras = Singleton<BattleManager>.Instance.GetIgras(throwerPlayerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);

        // The fall sound comes from the defender's table, not the thrower's.
        GameSoundManager.Instance.PlaySFX(enemyIgras.TableInfo._fallSound, GameOption._timeScaleInGame, 0f);
    }

    /// <summary>
    /// Plays the projectile's own hit sound, then a scream or die sound for the thrower's opponent,
    /// depending on that fighter's HP after the hit.
    /// </summary>
    void PlayHitSFX_Projectile(Projectile projectile)
    {
        if (projectile == null || projectile.TableInfo == null)
            return;

        GameSoundManager.Instance.PlaySFX(projectile.TableInfo._hitSound, GameOption._timeScaleInGame, 0f);

        Igras enemy = Singleton<BattleManager>.Instance.GetIgras(projectile.Thrower.PlayerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);
        if (enemy.Hp > 0)
        {
            int idx = Random.Range(0, enemy.TableInfo._screamSound.Length);
            GameSoundManager.Instance.PlaySFX(enemy.TableInfo._screamSound[idx], GameOption._timeScaleInGame, 0f);
        }
        else
        {
            GameSoundManager.Instance.PlaySFX(enemy.TableInfo._dieSound, GameOption._timeScaleInGame, 0f);
        }
    }
}
