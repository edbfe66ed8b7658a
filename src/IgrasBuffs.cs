/*
 * Keeps a fighter's active buffs, each with a provider, type, remaining turns and value, and
 * exposes the list read-only. Adding, clearing and expiry by turn reduction broadcast
 * IgrasBuffChanged using the Igras on the same GameObject, which must exist for those calls.
 */
using UnityEngine;
using System.Collections.Generic;
using GlobalDefines;


public class IgrasBuffs : MonoBehaviour
{

	/// <summary>
	/// 현재 적용되어 있는 버프 리스트 반환
	/// </summary>
	public System.Collections.ObjectModel.ReadOnlyCollection< Buff> Buffs
	{
		get { return _buffs.AsReadOnly();}
	}

	/// <summary>
	/// 현재 적용되어있는 버프타입 중 인자로 넘겨진 타입과 같은 버프타입의 버프가 있는지 확인
	/// </summary>
	public bool ContainsBuff(eBuffType buffType)
	{
		for(int i =0; i< this._buffs.Count; ++i)
		{
			Buff buff = this._buffs[i];
			if(buff._buffType == buffType)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 현재 적용되어 있는 버프리스트를 모두 지움
	/// </summary>
	public void Clear()
	{
		_buffs.Clear();
		EventSystem.Handler.Broadcast(new EventSystem.Msg.IgrasBuffChanged(this.GetComponent<Igras>().PlayerType, this));
	}

	/// <summary>
	/// 버프 리스트에 인자로 받아진 정보로 버프를 추가시킨다
	/// provider = 시전자
	/// buffType = 버프타입
	/// durationTurn = 적용될 지속시간 (0일 경우 무한 적용)
	/// value = 적용될 수치 (ex: 1 이면 1% 즉, 벡분율)
	/// </summary>
	public void AddBuff(ePlayerType provider, eBuffType buffType, int durationTurn, int value)
	{
		Buff newBuff = new Buff();
		newBuff._provider = provider;
		newBuff._buffType = buffType;
		// A duration of 0 or less becomes 100000000 turns, so turn reduction practically never
		// expires it.
		newBuff._leftTurn = durationTurn > 0 ? durationTurn : 100000000; // 0에 경우 무한정? 무한히 큰 수 넣어버림 ㅋ
		newBuff._value = value;
		
		// Buffs of the same type are not merged; each call adds a separate entry.
		_buffs.Add(newBuff);

		EventSystem.Handler.Broadcast(new EventSystem.Msg.IgrasBuffChanged(this.GetComponent<Igras>().PlayerType, this));
	}

	/// <summary>
	/// 현재 적용되어 있는 버프타입 중 인자에 넘겨진 버프타입과 같은 버프타입의 버프를 제거함
	/// </summary>
	public void RemoveBuff(eBuffType buffType)
	{
		// Iterates backward so that RemoveAt shifts only entries already checked.
		for (int i = _buffs.Count - 1; i >= 0; --i)
		{
			if(_buffs[i]._buffType == buffType)
			{
				_buffs.RemoveAt(i);
			}
		}
	}

	public void reduceBuffTurns()
	{
		bool isChangedBuffState = false;

		for(int i = 0; i < this._buffs.Count; ++i)
		{
			Buff buff = this._buffs[i];

			// Every buff loses one turn per call: one added with 2 turns survives the first call
			// at 1 and is removed on the next. A broadcast follows only if something expired.
			--buff._leftTurn;

			if(buff._leftTurn < 1)
			{
				this._buffs.RemoveAt(i);
				--i;
				isChangedBuffState = true;
			}
		}
		if (isChangedBuffState)
			EventSystem.Handler.Broadcast(new EventSystem.Msg.IgrasBuffChanged(this.GetComponent<Igras>().PlayerType, this));
	}
	
	/// <summary>
	/// 버프 데이터를 가지는 클래스
	/// </summary>
	public class Buff
	{
		public ePlayerType _provider;
		public eBuffType _buffType;
		public int _leftTurn;
		public int _value;
	}
	
	private List<Buff> _buffs = new List<Buff>();
}
