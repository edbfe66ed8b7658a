/*
 * Runs a melee attack. The fighter walks forward at its table move speed until IsCollision reports
 * contact, idles for a second, plays att1 or att2 at random, and waits that clip's length before
 * returning to Idle.
 */
using UnityEngine;
using System.Collections;
using CYVATIX.TBL;

public class IgrasState_NormalAttack : FSMState<GlobalDefines.eFSM_Igras_State>
{
	private Igras _me;
	private Igras _enemy;

	/// <summary>
	/// Used as the reference point for detecting that the walk has passed the enemy.
	/// </summary>
	private Vector3 _myStartPos = new Vector3();

	public IgrasState_NormalAttack() {}

	public override void Enter(object param1, object param2, object param3)
	{
		base.Enter(param1, param2, param3);

		_me = base.GetComponent<Igras>();
		_enemy = JiniUtilities.Singleton<BattleManager>.Instance.GetIgras(_me.PlayerType == GlobalDefines.ePlayerType.PLAYER_1P ? GlobalDefines.ePlayerType.PLAYER_2P : GlobalDefines.ePlayerType.PLAYER_1P);

		_myStartPos = transform.position;

		// If the fighters are already in contact, the approach and the one-second idle are
		// skipped.
		if(IsCollision() == true)
		{
			StartCoroutine(AttackToEnemy());
		}
		else
		{
			StartCoroutine(MoveToEnemy());
		}
	}

	public override void Exit()
	{
		base.Exit();
		StopAllCoroutines();
	}

	bool IsCollision()
	{
		//내가 패스해버리는 경우
		float myDist = Mathf.Abs((transform.position - _myStartPos).magnitude);
		float enemyDist = Mathf.Abs((_enemy.transform.position - _myStartPos).magnitude);

		// Travelling farther from the start than the enemy stands means the walk went past it.
		if(myDist > enemyDist)
			return true;

		//가만히 서있고 내가 데미지를 주는 경우
		float dist = Mathf.Abs((_me.transform.position - _enemy.transform.position).magnitude);
		// Contact is reached under the summed defence ranges; for example, ranges of 0.5 and 0.7
		// mean closer than 1.2.
		float currentRadius = _me.TableInfo._defRange + _enemy.TableInfo._defRange;

		if(dist < currentRadius)
			return true;

		return false;
	}

	IEnumerator MoveToEnemy()
	{
		GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.move);

		while(true)
		{
			transform.position += transform.forward * _me.TableInfo._moveSpeed * Time.deltaTime;

			if(IsCollision() == true)
			{
				GetComponentInChildren<IgrasAnimator>().PlayAnimation(GlobalDefines.IgrasAnimationType.idle);
				yield return new WaitForSeconds(1f);

				// The attack runs as its own coroutine; Exit's StopAllCoroutines also stops it.
				StartCoroutine(AttackToEnemy());
				break;
			}

			yield return null;
		}
	}

	IEnumerator AttackToEnemy()
	{
		IgrasAnimator animator = GetComponentInChildren<IgrasAnimator>();

		animator.PlayAnimation(Random.Range(0, 2) == 0 ? GlobalDefines.IgrasAnimationType.att1 : GlobalDefines.IgrasAnimationType.att2);

		float maxTime = 0;

	    while(true)
	    {
			// The chosen clip may only be queued at first, so the loop polls each frame until the
			// animator reports it before reading the length.
			if(animator.IsCurrentPlay(GlobalDefines.IgrasAnimationType.att1) ||
				animator.IsCurrentPlay(GlobalDefines.IgrasAnimationType.att2) ||
				animator.IsNextPlay(GlobalDefines.IgrasAnimationType.att1) ||
				animator.IsNextPlay(GlobalDefines.IgrasAnimationType.att2))
			{
				maxTime = animator.GetCurAnimLength();
				break;
			}

	    	yield return null;
	    }

		yield return new WaitForSeconds(maxTime);

		Fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle);
	}
}
