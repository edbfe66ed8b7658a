/*
 * Plays a fighter's knock-back reaction. On entry it finds the opposing fighter and that fighter's
 * skill for this round, and turns guard or push knocks into Fall if this fighter dies this turn.
 * It then plays the matching animation, turns the body with SetDirection, and starts either the
 * Thrown arc or MoveBack. Animation events for this player set _isKnockBackMoveEnd to stop
 * sliding, pause the throw animation in mid-air, or return to Idle. Every movement step is clamped
 * to the terrain bounds by MoveInBoundary.
 */
using UnityEngine;
using System.Collections;
using CYVATIX.TBL;

public class IgrasState_KnockBack : FSMState<GlobalDefines.eFSM_Igras_State>
{
	/// <summary>
	/// Starts as param1 but may be rewritten to Fall in Enter; it picks the animation, the facing
	/// rule and the movement coroutine.
	/// </summary>
	GlobalDefines.eKnockType _knockType;

	Igras _me;
	Igras _enemy;

	/// <summary>
	/// Can be null; SetDirection checks it only for the Evasion attack type.
	/// </summary>
	private CYVATIX.TBL.Table_Skill.Data.Values _enemySkillInfo;
	/// <summary>
	/// Ends the open-ended slides in the Fall branch of MoveBack and after landing in Thrown; only
	/// the AnimKnockBackMoveEnd event for this player sets it.
	/// </summary>
	bool _isKnockBackMoveEnd;

	public IgrasState_KnockBack() {}

	public override void Enter(object param1, object param2, object param3)
	{
		base.Enter(param1, param2, param3);
		// Both fighters raise the same event types, so OnEvent filters every message by player
		// type.
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimKnockBackMoveEnd);
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimKnockBackBeforeStandUp);
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimKnockBackEnd);
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimPauseWhenThrown);

		_me = base.GetComponent<Igras>();
		_enemy = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(_me.PlayerType == GlobalDefines.ePlayerType.PLAYER_1P ? GlobalDefines.ePlayerType.PLAYER_2P : GlobalDefines.ePlayerType.PLAYER_1P);
		_enemySkillInfo = _enemy.GetSkillTableInfoInCurRound();

		_me.DespawnPlayingSkillEffect();

		// param1 is unboxed as the knock type. The flag is reset here because the same state
		// object is entered again on later knocks.
		_knockType = (GlobalDefines.eKnockType)param1;
		_isKnockBackMoveEnd = false;

		// A dying fighter cannot guard or be merely pushed. Turning the knock into Fall gives it
		// dam1 and an event-driven slide, which the AnimKnockBackBeforeStandUp check with Hp <= 0
		// then cuts short.
		if(_me.IsGoingToDieInThisTurn)
		{
			if(_knockType == GlobalDefines.eKnockType.Pushed ||
				_knockType == GlobalDefines.eKnockType.Def ||
				_knockType == GlobalDefines.eKnockType.DefAndNotPushed)
			{
				_knockType = GlobalDefines.eKnockType.Fall;
			}
		}

		switch(_knockType)
		{
		case GlobalDefines.eKnockType.Fall:
		case GlobalDefines.eKnockType.Thrown:
			GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.dam1);
			break;
		case GlobalDefines.eKnockType.Pushed:
			GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.dam2);
			break;
		case GlobalDefines.eKnockType.Def:
		case GlobalDefines.eKnockType.DefAndNotPushed:
			GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.def);
			break;
		}

		// Facing must be set before the coroutines start, because every slide moves along
		// -transform.forward.
		SetDirection();

		if(_knockType == GlobalDefines.eKnockType.Thrown)
		{
			StartCoroutine(Thrown());
		}
		else
		{
			StartCoroutine(MoveBack());
		}
	}

	public override void Exit()
	{
		base.Exit();
		// Stopping the coroutines keeps a state change during a slide or arc from moving the body
		// any further.
		StopAllCoroutines();
	}

	public override void OnEvent(EventSystem.Msg.Base msg)
    {
		if(msg.Type == EventSystem.eType.AnimKnockBackMoveEnd)
		{
			EventSystem.Msg.AnimKnockBackMoveEnd eventMsg = (EventSystem.Msg.AnimKnockBackMoveEnd)msg;

			if(eventMsg.pPlayerType == _me.PlayerType)
			{
				_isKnockBackMoveEnd = true;
			}
		}
		else if(msg.Type == EventSystem.eType.AnimKnockBackBeforeStandUp)
		{
			EventSystem.Msg.AnimKnockBackBeforeStandUp eventMsg = (EventSystem.Msg.AnimKnockBackBeforeStandUp)msg;

			// A fighter with no HP leaves before the stand-up part of the animation. A living one
			// waits for AnimKnockBackEnd.
			if(eventMsg.pPlayerType == _me.PlayerType && _me.Hp <= 0)
			{
				GetComponentInChildren<IgrasAnimator>().StopAnimation();
				Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
			}
		}
		else if(msg.Type == EventSystem.eType.AnimKnockBackEnd)
		{
			EventSystem.Msg.AnimKnockBackEnd eventMsg = (EventSystem.Msg.AnimKnockBackEnd)msg;

			if(eventMsg.pPlayerType == _me.PlayerType)
			{
				Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
			}
		}
		else if(msg.Type == EventSystem.eType.AnimPauseWhenThrown)
		{
			EventSystem.Msg.AnimPauseWhenThrown eventMsg = (EventSystem.Msg.AnimPauseWhenThrown)msg;

			if(eventMsg.pPlayerType == _me.PlayerType)
			{
				// The pause applies only while airborne (_thrownStep 0); Thrown sets the speed
				// back to 1 on landing.
				if(_knockType == GlobalDefines.eKnockType.Thrown && _thrownStep == 0)
				{
					GetComponentInChildren<IgrasAnimator>().SetAnimSpeed(0);
				}
			}
		}
	}

	/// <summary>
	/// Chooses the yaw so that the backward slide keeps off walls. Thrown takes the thrower's
	/// heading. Evasion faces along Terrain.GetDirection. At a corner or edge the rules below
	/// override that facing; in the interior the current facing is kept. Top is the low-z bound and
	/// Bottom the high-z bound, as MoveInBoundary shows.
	/// </summary>
	private void SetDirection()
	{
		if(_knockType == GlobalDefines.eKnockType.Thrown)
		{
			// With the enemy's yaw + 180, -forward equals the enemy's forward, so the throw
			// carries this fighter the way the thrower faces.
			_me.transform.eulerAngles = new Vector3(0f, _enemy.transform.eulerAngles.y + 180.0f, 0f);
			return;
		}

		if(_enemySkillInfo != null && _enemySkillInfo._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
		{
			_me.transform.eulerAngles = JiniUtilities.NativeSingleton<Terrain>.Instance.GetDirection(_me.transform.position, _enemy.transform.position);
		}

		// At the Left/Top corner the slide goes along +x (yaw -90) or +z (yaw 180), depending on
		// which wall the enemy is nearer. Example with Left=0 and Top=0: an enemy at x=1, z=4
		// gives 1 < 4, so yaw is -90 and the slide runs along +x. A tie is broken at random.
		if(transform.position.x <= JiniUtilities.NativeSingleton<Terrain>.Instance.Left && transform.position.z <= JiniUtilities.NativeSingleton<Terrain>.Instance.Top)
		{
					if((_enemy.transform.position.x - JiniUtilities.NativeSingleton<Terrain>.Instance.Left) < (_enemy.transform.position.z - JiniUtilities.NativeSingleton<Terrain>.Instance.Top))
						transform.localEulerAngles = new Vector3(0.0f, -90.0f, 0.0f);
					
					else if((_enemy.transform.position.x - JiniUtilities.NativeSingleton<Terrain>.Instance.Left) > (_enemy.transform.position.z - JiniUtilities.NativeSingleton<Terrain>.Instance.Top))
						transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

					else transform.localEulerAngles =  new Vector3(0.0f, Random.Range(0, 2) == 0 ? 180 : -90, 0.0f);
		}
		else if(transform.position.x >= JiniUtilities.NativeSingleton<Terrain>.Instance.Right && transform.position.z <= JiniUtilities.NativeSingleton<Terrain>.Instance.Top)
		{
					// Mirror of the previous case for the Right/Top corner: yaw 90 slides along -x
					// and yaw 180 along +z.
					if((JiniUtilities.NativeSingleton<Terrain>.Instance.Right - _enemy.transform.position.x) < (_enemy.transform.position.z - JiniUtilities.NativeSingleton<Terrain>.Instance.Top))
						transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);

					else if((JiniUtilities.NativeSingleton<Terrain>.Instance.Right - _enemy.transform.position.x) > (_enemy.transform.position.z - JiniUtilities.NativeSingleton<Terrain>.Instance.Top))
						transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

					else transform.localEulerAngles = new Vector3(0.0f, Random.Range(0, 2) == 0 ? 180 : 90, 0.0f);
		}
		else if(transform.position.x <= JiniUtilities.NativeSingleton<Terrain>.Instance.Left && transform.position.z >= JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom)
		{
					// At the Left/Bottom corner, yaw -90 slides along +x and yaw 0 along -z.
					if((_enemy.transform.position.x - JiniUtilities.NativeSingleton<Terrain>.Instance.Left) < (JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom - _enemy.transform.position.z))
						transform.localEulerAngles = new Vector3(0.0f, -90.0f, 0.0f);

					else if((_enemy.transform.position.x - JiniUtilities.NativeSingleton<Terrain>.Instance.Left) > (JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom - _enemy.transform.position.z))
						transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

					else transform.localEulerAngles = new Vector3(0.0f, Random.Range(0, 2) == 0 ? 0 : -90, 0.0f);
		}
		else if(transform.position.x >= JiniUtilities.NativeSingleton<Terrain>.Instance.Right && transform.position.z >= JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom)
		{
					// At the Right/Bottom corner, yaw 90 slides along -x and yaw 0 along -z.
					if((JiniUtilities.NativeSingleton<Terrain>.Instance.Right - _enemy.transform.position.x) < (JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom - _enemy.transform.position.z))
						transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
					
					else if((JiniUtilities.NativeSingleton<Terrain>.Instance.Right - _enemy.transform.position.x) > (JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom - _enemy.transform.position.z))
						transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

					else transform.localEulerAngles = new Vector3(0.0f,  Random.Range(0, 2) == 0 ? 0 : 90, 0.0f);
		}
		else if(transform.position.x <= JiniUtilities.NativeSingleton<Terrain>.Instance.Left || transform.position.x >= JiniUtilities.NativeSingleton<Terrain>.Instance.Right)
		{
					// On a side wall the body turns along z toward the enemy, so the slide runs
					// parallel to the wall and away from the enemy. Equal z within 1e-6 picks at
					// random.
					if(Mathf.Abs(transform.position.z - _enemy.transform.position.z) < 0.000001)
						transform.localEulerAngles =  new Vector3(0.0f, (float)(Random.Range(0, 2) == 0 ? 0 : 180), 0.0f);

					else if(transform.position.z > _enemy.transform.position.z)
						transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
					
					else if(transform.position.z < _enemy.transform.position.z)
						transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		}
		else if(transform.position.z <= JiniUtilities.NativeSingleton<Terrain>.Instance.Top || transform.position.z >= JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom)
		{
					// On a top or bottom wall the same rule is applied along x.
					if(Mathf.Abs(transform.position.x - _enemy.transform.position.x) < 0.000001)
						transform.localEulerAngles = new Vector3(0.0f, (float)(Random.Range(0, 2) == 0 ? 90 : -90), 0.0f);

					else if(transform.position.x > _enemy.transform.position.x)
						transform.localEulerAngles = new Vector3(0.0f, -90.0f, 0.0f);

					else if(transform.position.x < _enemy.transform.position.x)
						transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
		}
	}

	/// <summary>
	/// Pushed and Def start at 8 units/s and lose 20 units/s each second. The speed reaches 0 after
	/// about 0.4 s, which is roughly 1.6 units of travel before the state returns to Idle on its
	/// own.
	/// </summary>
	IEnumerator MoveBack()
    {
		if(_knockType == GlobalDefines.eKnockType.Pushed || _knockType == GlobalDefines.eKnockType.Def)
		{
			float speed = 8f;
	        
			while(speed > 0f)
			{
				transform.position -= transform.forward * speed * Time.deltaTime;

				MoveInBoundary();

	            yield return null;
				// The decrement runs after the yield, so the first frame moves at the full speed
				// of 8.
				speed -= Time.deltaTime * 20f;
			}
			
			_me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
		}
		else if(_knockType == GlobalDefines.eKnockType.DefAndNotPushed)
		{
			// A guard that is not pushed only holds for one second.
			yield return new WaitForSeconds(1f);
			
			_me.Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
		}
		else if(_knockType == GlobalDefines.eKnockType.Fall)
		{
			// Fall does not change state itself; OnEvent moves to Idle when the animation ends or
			// before stand-up.
			while(_isKnockBackMoveEnd == false)
			{
				transform.position -= transform.forward * 3 * Time.deltaTime;
				MoveInBoundary();

				yield return null;
			}
		}
    }

	/// <summary>
	/// 0 while airborne and 1 after landing; OnEvent reads it to decide whether to pause the
	/// animation.
	/// </summary>
	int _thrownStep;
	IEnumerator Thrown()
	{
		_thrownStep = 0;

		// The body rises at 2.5 units/s and gravity is 18 units/s². From y = 0 it peaks near 0.17
		// units after about 0.14 s and lands after about 0.28 s, having drifted about 0.83 units
		// back.
		float forceVer = 2.5f;

		while(true)
		{
			transform.position -= transform.forward * 3 * Time.deltaTime;
			transform.position = new Vector3(transform.position.x, transform.position.y + forceVer * Time.deltaTime, transform.position.z);

			MoveInBoundary();

			// The first step below ground is snapped to y = 0 and ends the arc.
			if(transform.position.y < 0)
			{
				transform.position = new Vector3(transform.position.x, 0, transform.position.z);
				break;
			}

			forceVer -= 18f * Time.deltaTime;

			yield return null;
		}

		_thrownStep = 1;

		// The broadcast carries the thrower's player type, not this fighter's.
		EventSystem.Handler.Broadcast(new EventSystem.Msg.ThrowHited(_enemy.PlayerType));

		GetComponentInChildren<IgrasAnimator>().SetAnimSpeed(1);

		while(_isKnockBackMoveEnd == false)
		{
			transform.position -= transform.forward * 3 * Time.deltaTime;

			MoveInBoundary();

			yield return null;
		}
	}

	/// <summary>
	/// Keeps x within [Left, Right] and z within [Top, Bottom].
	/// </summary>
	void MoveInBoundary()
	{
		if(transform.position.x < JiniUtilities.NativeSingleton<Terrain>.Instance.Left)
			transform.position = new Vector3(JiniUtilities.NativeSingleton<Terrain>.Instance.Left, transform.position.y, transform.position.z);
		
		else if(transform.position.x > JiniUtilities.NativeSingleton<Terrain>.Instance.Right)
			transform.position = new Vector3(JiniUtilities.NativeSingleton<Terrain>.Instance.Right, transform.position.y, transform.position.z);
		
		if(transform.position.z < JiniUtilities.NativeSingleton<Terrain>.Instance.Top)
			transform.position = new Vector3(transform.position.x, transform.position.y, JiniUtilities.NativeSingleton<Terrain>.Instance.Top);
		
		else if(transform.position.z > JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom)
			transform.position = new Vector3(transform.position.x, transform.position.y, JiniUtilities.NativeSingleton<Terrain>.Instance.Bottom);
	}
}
