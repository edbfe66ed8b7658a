/*
 * Runs a ranged-charge skill. If the enemy also charges, the skill launch is timed so the
 * projectiles meet, and this fighter polls each frame for enemy projectiles hitting it; otherwise
 * the skill plays at once. Own throw events launch the skill's projectile and set _isAllThrow once
 * the count reaches the round's throw-event value. An enemy Evasion's final hit knocks this
 * fighter down, an Evasion grab moves it to Grabbed, and the end of its own skill returns it to
 * Idle.
 */
using UnityEngine;
using System.Collections;
using CYVATIX.TBL;

public class IgrasState_RangeCharge : FSMState<GlobalDefines.eFSM_Igras_State>
{
	private Igras _me;
	private Igras _enemy;

	private CYVATIX.TBL.Table_Skill.Data.Values _mySkillInfo;
	private CYVATIX.TBL.Table_Skill.Data.Values _enemySkillInfo;

	/// <summary>
	/// Allows the enemy's last projectile to knock this fighter down in
	/// CheckingProjectileCollision.
	/// </summary>
	private bool _isAllThrow;

	public IgrasState_RangeCharge() {}

	public override void Enter(object param1, object param2, object param3)
	{
		base.Enter(param1, param2, param3);

		EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimGrabEnemy);
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimThrowProjectile);
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimGrabEnemy);
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimSkillEnded);

		_me = base.GetComponent<Igras>();
		_enemy = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(_me.PlayerType == GlobalDefines.ePlayerType.PLAYER_1P ? GlobalDefines.ePlayerType.PLAYER_2P : GlobalDefines.ePlayerType.PLAYER_1P);
		_mySkillInfo = _me.GetSkillTableInfoInCurRound();
		_enemySkillInfo = _enemy.GetSkillTableInfoInCurRound();

		if(_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge)
		{
			StartCoroutine(WaitingForEnemyAction());
			StartCoroutine(CheckingProjectileCollision());
		}
		else
		{
			_me.PlaySkill(_mySkillInfo);
		}

		_isAllThrow = false;
	}

	public override void Exit()
	{
		base.Exit();
		StopAllCoroutines();
	}

	public override void OnEvent(EventSystem.Msg.Base msg)
    {
		if(msg.Type == EventSystem.eType.AnimThrowProjectile)
		{
			EventSystem.Msg.AnimThrowProjectile eventMsg = (EventSystem.Msg.AnimThrowProjectile)msg;
			
			if(_me.PlayerType == eventMsg.pPlayerType)
			{
				CYVATIX.TBL.Table_Skill.Data.Values tableSkillInfo = _me.GetSkillTableInfoInCurRound();
				
				// A projectile key of 0 means no projectile is launched, but the count check below
				// still runs.
				if(tableSkillInfo != null && tableSkillInfo._projectile != 0)
					JiniUtilities.Singleton<BattleManager>.Instance.ProjectileManager.ThrowProjectile(_me, tableSkillInfo._projectile);

				if(JiniUtilities.Singleton<BattleManager>.Instance.ProjectileManager.GetProjectileCountInThisTurn(_me.PlayerType) >= _me.GetTimeToThrowProjectileEventInCurRound())
					_isAllThrow = true;
			}
		}
		else if(msg.Type == EventSystem.eType.AttackHited)
		{
			EventSystem.Msg.AttackHited eventMsg = (EventSystem.Msg.AttackHited)msg;

			if(eventMsg.pAttacker == _enemy.PlayerType)
			{
				// Only the last hit of the enemy's Evasion sequence (index + 1 == max) causes the
				// fall.
				if(_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion && (eventMsg.EventIndex + 1) == eventMsg.EventMax)
				{
					_me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Fall);
				}
			}
		}
		else if(msg.Type == EventSystem.eType.AnimGrabEnemy)
		{
			EventSystem.Msg.AnimGrabEnemy eventMsg = (EventSystem.Msg.AnimGrabEnemy)msg;

			if(eventMsg.pPlayerType == _enemy.PlayerType)
			{
				if(_enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
				{
					if(eventMsg.pPlayerType == _enemy.PlayerType)
						_me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Grabbed);
				}
			}
		}
		else if(msg.Type == EventSystem.eType.AnimSkillEnded)
		{
			EventSystem.Msg.AnimSkillEnded eventMsg = (EventSystem.Msg.AnimSkillEnded)msg;

			if(_me.PlayerType == eventMsg.pPlayerType)
			{
				Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
			}
		}
	}

	/// <summary>
	/// Time for the thrower's projectile to reach the enemy's contact range: the throw-event value
	/// plus the remaining gap divided by speed. For example, a distance of 10, attack range 1 and
	/// defence range 1 leave 8; at speed 4 that is 2 s, plus 0.5 gives 2.5. Bad table entries
	/// return 0.
	/// </summary>
	float CalculateReachTime(Igras thrower, Igras enemy)
	{
		CYVATIX.TBL.Table_Skill.Data.Values skillInfo = thrower.GetSkillTableInfoInCurRound();
		CYVATIX.TBL.Table_Projectile.Data.Values projectileInfo = CYVATIX.TBL.Table_Projectile.Data.GetItem(skillInfo._projectile);

		if(projectileInfo == null)
		{
			Debug.LogError(string.Format("wrong table_projectile key in table_skill({0})", skillInfo._key));
			return 0;
		}

		if(projectileInfo._speed <= 0)
		{
			Debug.LogError(string.Format("projectileInfo._speed error({0})", projectileInfo._key));
			return 0;
		}

		float attRelayTime = thrower.GetTimeToThrowProjectileEventInCurRound();

		Vector3 startPos = thrower.GetLastThrowPos();
		// Height is dropped so that only ground distance counts.
		startPos.y = 0;

		float dist = Vector3.Distance(startPos, enemy.transform.position) - projectileInfo._attRange - enemy.TableInfo._defRange;
		if(dist < 0) dist = 0;

		float projectileReachTime = dist / projectileInfo._speed;
		
		return attRelayTime + projectileReachTime;
	}

	IEnumerator WaitingForEnemyAction()
	{
		float passedTime = 0;

		while(true)
		{
			//내기술과 적기술이 마주치는 시간
			float myTime = CalculateReachTime(_me, _enemy);

			//적기술이 내기술 위치에 도달하는 예상시간
			float enemyTime = CalculateReachTime(_enemy, _me);

			// The launch is held until the enemy's head start is used up, recomputed every frame
			// as positions change. If this fighter's time is not shorter than the enemy's, it
			// launches at once or after one frame.
			if(passedTime > (enemyTime - myTime))
			{
				break;
			}

			passedTime += Time.deltaTime;

			yield return null;
		}
		
		_me.PlaySkill(_mySkillInfo);
	}

	IEnumerator CheckingProjectileCollision()
	{
		Projectile hitedProjectile = null;
		
		while(true)
		{
			// Enemy projectiles that are not the last are reported as hits at once. The last one
			// knocks this fighter down only after all of its own throws are out; until then that
			// hit is ignored and polling continues.
			hitedProjectile = JiniUtilities.Singleton<BattleManager>.Instance.CollisionChecker.GetCollisionProjectile(_me.PlayerType, 0);
			
			if(hitedProjectile != null)
			{
				if(JiniUtilities.Singleton<BattleManager>.Instance.ProjectileManager.IsLastProjectile(_enemy.PlayerType, hitedProjectile))
				{
					if(_isAllThrow)
					{
						_me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.KnockBack, GlobalDefines.eKnockType.Fall);
						
						EventSystem.Handler.Broadcast(new EventSystem.Msg.ProjectileHited(hitedProjectile));
					}
				}
				else
				{
					EventSystem.Handler.Broadcast(new EventSystem.Msg.ProjectileHited(hitedProjectile));
				}
			}
			
			yield return null;
		}
	}
}
