/*
 * A Unity component for one battle combatant. Init reads its stats from lookup tables, using its
 * id and the skill and item cards it was given, then loads its model, connects the animator,
 * special positions, buffs and a state machine that starts in Idle, and places it at its side's
 * start point facing the other side. GetStatus builds attack and defence from base values, the
 * skill for BattleManager's current SkillRound, the terrain's ground type, summoner bonuses and
 * active buffs. Pooled skill effects are kept in a list, and OnEvent removes entries the pool
 * despawns on its own. Init must run before any stat, skill or effect call, because it sets the
 * table data, buffs and animator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JiniUtilities;

public class Igras : MonoBehaviour, EventSystem.Listener
{
	/// <summary>
	/// Model instance created in Init. GetLastThrowPos poses it by sampling clips, and
	/// ShowShadowMark and Init look up the shadow mark inside it.
	/// </summary>
	GameObject _model = null;

	CYVATIX.TBL.Table_Igras.Data.Values _tableInfo = null;
	public CYVATIX.TBL.Table_Igras.Data.Values TableInfo
	{
		get
		{
			return _tableInfo;
		}
	}

	CYVATIX.TBL.Table_Summoner.Data.Values _summonerTableInfo = null;
	public CYVATIX.TBL.Table_Summoner.Data.Values SummonerTableInfo
	{
		get
		{
			return _summonerTableInfo;
		}
	}

	IgrasBuffs _buffs = null;
	public IgrasBuffs Buffs
	{
		get
		{
			return _buffs;
		}
	}

	IgrasAnimator _animator = null;
	public IgrasAnimator Animator
	{
		get
		{
			return _animator;
		}
	}

	IgrasSpecialPosition _specialPosition = null;
	public CardInfo[] cardInfos = null;

	/// <summary>
	/// Skills from the skill cards, in card order and indexed by round. GetSkillTableInfo can make
	/// this list longer by repeating it.
	/// </summary>
	List<CYVATIX.TBL.Table_Skill.Data.Values> _skillTableInfos = new List<CYVATIX.TBL.Table_Skill.Data.Values>();
	/// <summary>
	/// The read-only wrapper sits over the live list, so it also shows entries that
	/// GetSkillTableInfo appends later.
	/// </summary>
	public System.Collections.ObjectModel.ReadOnlyCollection<CYVATIX.TBL.Table_Skill.Data.Values> SkillTableInfos
	{
		get
		{
			return _skillTableInfos.AsReadOnly();
		}
	}
	
	public CYVATIX.TBL.Table_Skill.Data.Values GetSkillTableInfoInCurRound()
	{
		return GetSkillTableInfo(Singleton<BattleManager>.Instance.SkillRound);
	}
	/// <summary>
	/// For a round past the end, the list copies its current contents onto its own end until the
	/// index fits, so skills cycle in card order. With skills A, B, C and round 7, the list grows
	/// to 6 and then 12 entries and returns B, which is 7 mod 3. The growth stays in the list. The
	/// method returns null for a negative round or when there are no skills.
	/// </summary>
	public CYVATIX.TBL.Table_Skill.Data.Values GetSkillTableInfo(int round)
	{
		if (round < 0 || _skillTableInfos.Count == 0) return null;
		while (round >= _skillTableInfos.Count)
		{
			// max is read once before the loop, so each pass copies only the entries that existed
			// at its start and does not go on copying its own additions.
			for(int i = 0, max = _skillTableInfos.Count; i < max; ++i)
			{
				_skillTableInfos.Add(_skillTableInfos[i]);
			}
		}
		return _skillTableInfos[round];
	}

	CYVATIX.TBL.Table_Item.Data.Values _itemTableInfo = null;
	public CYVATIX.TBL.Table_Item.Data.Values ItemTableInfo
	{
		get
		{
			return _itemTableInfo;
		}
		set
		{
			_itemTableInfo = value;
		}
	}

	private FSMSystem<GlobalDefines.eFSM_Igras_State> _fsm = new FSMSystem<GlobalDefines.eFSM_Igras_State>();
	public FSMSystem<GlobalDefines.eFSM_Igras_State> Fsm
	{
		get
		{
			return _fsm;
		}
	}

	GlobalDefines.ePlayerType _playerType = GlobalDefines.ePlayerType.Max;
	public GlobalDefines.ePlayerType PlayerType
	{
		get
		{
			return _playerType;
		}
	}

	private int _maxHp = 0;
	public int MaxHp
	{
		get
		{
			return _maxHp;
		}
		set
		{
			_maxHp = value;
		}
	}
	int _hp = 0;
	public int Hp
	{
		get
		{
			return _hp;
		}
		// Only the upper bound is clamped to MaxHp. Values below zero are stored unchanged.
		set
		{
			_hp = value;
			if(_hp > _maxHp) _hp = _maxHp;
		}
	}
	
	bool _isGoingToDieInThisTurn = false;
	public bool IsGoingToDieInThisTurn
	{
		get
		{
			return _isGoingToDieInThisTurn;
		}
		set
		{
			_isGoingToDieInThisTurn = value;
		}
	}

	float _doubleGauge = 0.0f;
	public float DoubleGauge
	{
		get
		{
			return _doubleGauge;
		}
		// Clamped to at most 1. CoDoubleGaugeDown keeps the value from going below 0.
		set
		{
			_doubleGauge = value;
			if(_doubleGauge > 1.0f) _doubleGauge = 1.0f;
		}
	}

	bool _isDoubleDamage = false;
	public bool IsDoubleDamage
	{
		get
		{
			return _isDoubleDamage;
		}
		set
		{
			_isDoubleDamage = value;
		}
	}

	/// <summary>
	/// Effects spawned by the latest PlaySkill that have not yet been despawned.
	/// </summary>
	List<Transform> _playingSkillEffects = new List<Transform>();

	/// <summary>
	/// The single double-damage effect instance, or null while it is not shown.
	/// </summary>
	Transform _doubleDamageEffect = null;

	void Awake()
	{
		// The collider is centred at height 0.5 with height 1, so it spans local y from 0 to 1
		// over a 1.5 by 1.5 footprint.
		var col = gameObject.AddComponent<BoxCollider>();
		col.center = new Vector3(0, 0.5f, 0);
		col.size = new Vector3(1.5f, 1.0f, 1.5f);

		// Registration here is paired with removal in OnDestroy, so a destroyed combatant stops
		// receiving events.
		EventSystem.Handler.RegListner(this, EventSystem.eType.EffectDespawnedAutomatically);
	}

	void OnDestroy()
	{
		EventSystem.Handler.RemoveListner(this);
	}

	public void OnEvent(EventSystem.Msg.Base msg)
	{
		if(msg.Type == EventSystem.eType.EffectDespawnedAutomatically)
		{
			EventSystem.Msg.EffectDespawnedAutomatically msgEDA = msg as EventSystem.Msg.EffectDespawnedAutomatically;
			for(int i = 0; i < _playingSkillEffects.Count; ++i)
			{
				// Only the first matching entry is removed. This keeps the list from pointing at
				// effects the pool has already taken back, which DespawnPlayingSkillEffect would
				// otherwise try to despawn again.
				if(_playingSkillEffects[i] == msgEDA.pEffect)
				{
					_playingSkillEffects.RemoveAt(i);
					break;
				}
			}
		}
	}

	public void Init(
		int igras_key, 
		CYVATIX.TBL.Table_Summoner.Data.Values summonerTableInfo, 
		CardInfo[] cardInfos,
		GlobalDefines.ePlayerType playerType)
	{
		this.cardInfos = cardInfos;

		_tableInfo = CYVATIX.TBL.Table_Igras.Data.GetItem(igras_key);
		_playerType = playerType;
		_summonerTableInfo = summonerTableInfo;
		
		for(int i = 0; i < cardInfos.Length; ++i)
		{
			CardInfo cardInfo = cardInfos[i];
			// Null cards are skipped. Skill keys with no table entry are dropped, so a round index
			// counts only the skills that were found. If there are several item cards, the last
			// one wins, and a missing item key leaves the item null.
			if(cardInfo == null) continue;
			if(cardInfo._cardType == GlobalDefines.eImageTargetType.Skill)
			{
				CYVATIX.TBL.Table_Skill.Data.Values table_skill = CYVATIX.TBL.Table_Skill.Data.GetItem(cardInfo._tableKey);
				if(table_skill != null)
				{
					_skillTableInfos.Add(table_skill);
				}
			}
			else if(cardInfo._cardType == GlobalDefines.eImageTargetType.Item)
			{
				_itemTableInfo = CYVATIX.TBL.Table_Item.Data.GetItem(cardInfo._tableKey);
			}
		}

		_model = GameManagerContainer.Instance.ResourceManager.LoadIgras(igras_key, transform, false, true, true, _playerType);

		// The shadow mark is optional. When the model has one, it is given a reference back to
		// this combatant.
		if(_model.GetComponentInChildren<IgrasShadowMark>())
		{
			_model.GetComponentInChildren<IgrasShadowMark>()._igras = this;
		}

		_animator = GetComponentInChildren<IgrasAnimator>();
		_animator.SetIgras(this);
		// The model may have no special-position component. In that case GetSpecialPos and
		// GetSpecialTransform fall back to this object's own transform.
		_specialPosition = GetComponentInChildren<IgrasSpecialPosition>();

		_buffs = gameObject.AddComponent<IgrasBuffs>();

		// Every state is registered before the switch to Idle below.
		_fsm.AddState<IgrasState_Idle>(gameObject, GlobalDefines.eFSM_Igras_State.Idle);
		_fsm.AddState<IgrasState_NormalAttack>(gameObject, GlobalDefines.eFSM_Igras_State.NormalAttack);
		_fsm.AddState<IgrasState_Charge>(gameObject, GlobalDefines.eFSM_Igras_State.Charge);
		_fsm.AddState<IgrasState_Counter>(gameObject, GlobalDefines.eFSM_Igras_State.Counter);
		_fsm.AddState<IgrasState_Evasion>(gameObject, GlobalDefines.eFSM_Igras_State.Evasion);
		_fsm.AddState<IgrasState_RangeCharge>(gameObject, GlobalDefines.eFSM_Igras_State.RangeCharge);
		_fsm.AddState<IgrasState_Item>(gameObject, GlobalDefines.eFSM_Igras_State.Item);
		_fsm.AddState<IgrasState_KnockBack>(gameObject, GlobalDefines.eFSM_Igras_State.KnockBack);
		_fsm.AddState<IgrasState_Grabbed>(gameObject, GlobalDefines.eFSM_Igras_State.Grabbed);
		_fsm.AddState<IgrasState_Victory>(gameObject, GlobalDefines.eFSM_Igras_State.Victory);
		_fsm.AddState<IgrasState_Lose>(gameObject, GlobalDefines.eFSM_Igras_State.Lose);
		
		_fsm.ChangeState(GlobalDefines.eFSM_Igras_State.Idle, null, null, null);
		
		// 시작 좌표 설정.
		transform.position = NativeSingleton<Terrain>.Instance.GetIgrasStartPosition(_playerType);
		// Faces the opponent's start point. Left maps to Right, and any other player type maps to
		// Left.
		transform.localEulerAngles = NativeSingleton<Terrain>.Instance.GetDirection(transform.position, NativeSingleton<Terrain>.Instance.GetIgrasStartPosition(_playerType == GlobalDefines.ePlayerType.Left ? GlobalDefines.ePlayerType.Right : GlobalDefines.ePlayerType.Left));

		// Maximum HP is the table HP plus the summoner's HP bonus, for example 500 + 50 = 550. HP
		// starts full.
		_maxHp = _tableInfo._hp + ((_summonerTableInfo != null) ? _summonerTableInfo._HpValue : 0);
		_hp = _maxHp;

		_doubleGauge = 0.0f;
		// The gauge drain runs only in the two random-skill battle types. In other types the gauge
		// never falls on its own.
		if(GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_Single || GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_WithFriend)
			StartCoroutine(CoDoubleGaugeDown());
	}

	/// <summary>
	/// For Att: round(att × attribute) + round(skill att × skill attribute) + summoner attack. For
	/// Def: round(def × attribute) + round(def × ground factor) + summoner defence. Buffs are then
	/// applied in list order, so a Double buff doubles the running total. With a base of 100, [Att
	/// +20, Double] gives 240, but [Double, Att +20] gives 220. Any other status type returns 0.
	/// </summary>
	public int GetStatus(GlobalDefines.eStatusType statusType)
	{
		CYVATIX.TBL.Table_Skill.Data.Values table_skillInCurRound = GetSkillTableInfoInCurRound();

		int result = 0;
		if(statusType == GlobalDefines.eStatusType.Att)
		{
			result = Mathf.RoundToInt(_tableInfo._att * _tableInfo._IgAttributeValue);
			if(table_skillInCurRound != null)
			{
				result += Mathf.RoundToInt(table_skillInCurRound._att * table_skillInCurRound._skillAttibuteValue);
			}
			result += ((_summonerTableInfo != null) ? _summonerTableInfo._AttValue : 0);
		}
		else if(statusType == GlobalDefines.eStatusType.Def)
		{
			result = Mathf.RoundToInt(_tableInfo._def * _tableInfo._IgAttributeValue);
			// Ground types not listed here add no terrain defence.
			switch(NativeSingleton<Terrain>.Instance.TableInfo._groundAttribute)
			{
			case CYVATIX.TBL.Table_Enum.eMapAttributeGroundType._Jungle:
				result += Mathf.RoundToInt(_tableInfo._def * _tableInfo._groundAttributeJungle);
				break;
			case CYVATIX.TBL.Table_Enum.eMapAttributeGroundType._Swamp:
				result += Mathf.RoundToInt(_tableInfo._def * _tableInfo._groundAttributeSwamp);
				break;
			case CYVATIX.TBL.Table_Enum.eMapAttributeGroundType._Flat:
				result += Mathf.RoundToInt(_tableInfo._def * _tableInfo._groundAttributeFlat);
				break;
			case CYVATIX.TBL.Table_Enum.eMapAttributeGroundType._Cave:
				result += Mathf.RoundToInt(_tableInfo._def * _tableInfo._groundAttributeCave);
				break;
			}
			result += ((_summonerTableInfo != null) ? _summonerTableInfo._DefValue : 0);
		}

		var buffList = _buffs.Buffs;
		for(int i = 0, max = buffList.Count; i < max; ++i)
		{
			IgrasBuffs.Buff buffInfo = buffList[i];
			if(statusType == GlobalDefines.eStatusType.Att)
			{
				if(buffInfo._buffType == GlobalDefines.eBuffType.Att)
				{
					result += buffInfo._value;
				}
				else if(buffInfo._buffType == GlobalDefines.eBuffType.Double)
				{
					result *= 2;
				}
				else if(buffInfo._buffType == GlobalDefines.eBuffType.Charge_RangeCharge)
				{
					// Charge, counter and evasion buffs add attack only when the current round's
					// skill has a matching attack type.
					if(table_skillInCurRound != null && (table_skillInCurRound._attType == CYVATIX.TBL.Table_Enum.eAttType._Charge || table_skillInCurRound._attType == CYVATIX.TBL.Table_Enum.eAttType._RangeCharge))
						result += buffInfo._value;
				}
				else if(buffInfo._buffType == GlobalDefines.eBuffType.Counter)
				{
					if(table_skillInCurRound != null && table_skillInCurRound._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter)
						result += buffInfo._value;
				}
				else if(buffInfo._buffType == GlobalDefines.eBuffType.Evasion)
				{
					if(table_skillInCurRound != null && table_skillInCurRound._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)
						result += buffInfo._value;
				}
			}
			else if(statusType == GlobalDefines.eStatusType.Def)
			{
				if(buffInfo._buffType == GlobalDefines.eBuffType.Def)
				{
					result += buffInfo._value;
				}
			}
		}

		// Negative totals from negative buffs or factors are raised to 0.
		if(result < 0) result = 0;

		return result;
	}
	
	public void PlaySkill(CYVATIX.TBL.Table_Skill.Data.Values skillInfo)
	{
		// Earlier effects are removed from tracking without being despawned. Each new effect is
		// spawned at the root special position with this body's current rotation.
		_playingSkillEffects.Clear();
		for(int i = 0; i < skillInfo._effects.Length; ++i)
		{
			Vector3 effectPos = GetSpecialPos(CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Root);
			Vector3 effectRot = transform.eulerAngles;
			
			Transform playEffect = ObjectPools.Instance.SpawnEffect(skillInfo._effects[i], transform, effectPos, effectRot, true);
			_playingSkillEffects.Add(playEffect);
		}

		_animator.PlaySkillAnimation(skillInfo);
		// The sound plays at the in-game time scale.
		GameSoundManager.Instance.PlaySFX(skillInfo._sound, GameOption._timeScaleInGame, 0);
	}

	public void DespawnPlayingSkillEffect()
	{
		for(int i = 0; i < _playingSkillEffects.Count; ++i)
		{
			// Entries that are null or inactive are skipped, and the whole list is then cleared.
			if(_playingSkillEffects[i] != null && _playingSkillEffects[i].gameObject.activeSelf)
			{
			 	ObjectPools.Instance.Despawn(_playingSkillEffects[i]);
			}
		}

		_playingSkillEffects.Clear();
	}
	
	public Transform GetSpecialTransform(CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType posType)
	{
		if(_specialPosition)
		{
			return _specialPosition.GetSpecialTransform(posType);
		}
		return transform;
	}
	public Vector3 GetSpecialPos(CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType posType)
	{
		if(_specialPosition)
		{
			return _specialPosition.GetSpecialPos(posType);
		}
		return transform.position;
	}
	/// <summary>
	/// The count of "EventHit" events in the current round's skill animation, or 0 when this round
	/// has no skill.
	/// </summary>
	public int GetAttackCountInCurRound()
	{
		CYVATIX.TBL.Table_Skill.Data.Values table_skillInCurRound = GetSkillTableInfoInCurRound();
		if(table_skillInCurRound == null)
		{
			return 0;
		}

		GlobalDefines.IgrasAnimationType animType = _animator.GetSkillAnim(table_skillInCurRound);
		return _animator.GetEventCount(animType, "EventHit");
	}

	public int GetThrowCountInCurRound()
	{
		CYVATIX.TBL.Table_Skill.Data.Values table_skillInCurRound = GetSkillTableInfoInCurRound();
		if(table_skillInCurRound == null)
		{
			return 0;
		}
		return _animator.GetEventCount(_animator.GetSkillAnim(table_skillInCurRound), "EventThrowProjectile");
	}

	public bool IsGrabEventInCurRound()
	{
		CYVATIX.TBL.Table_Skill.Data.Values table_skillInCurRound = GetSkillTableInfoInCurRound();
		if(table_skillInCurRound == null)
		{
			return false;
		}
		// True when the skill animation has at least one grab event.
		return (_animator.GetEventCount(_animator.GetSkillAnim(table_skillInCurRound), "EventGrabEnemy")) > 0 ? true : false;
	}

	public float GetTimeToThrowProjectileEventInCurRound()
	{
		CYVATIX.TBL.Table_Skill.Data.Values table_skillInCurRound = GetSkillTableInfoInCurRound();
		if(table_skillInCurRound == null)
		{
			return 0.0f;
		}
		return _animator.GetEventTime(_animator.GetSkillAnim(table_skillInCurRound), "EventThrowProjectile");
	}
	
	/// <summary>
	/// Samples the skill clip on the model at the throw-event time, then reads the projectile's
	/// fire position from that pose. The model stays in the sampled pose. Returns the zero vector
	/// when there is no skill or no projectile entry.
	/// </summary>
	public Vector3 GetLastThrowPos()
	{
		CYVATIX.TBL.Table_Skill.Data.Values table_skillInCurRound = GetSkillTableInfoInCurRound();
		if(table_skillInCurRound == null)
		{
			return Vector3.zero;
		}

		CYVATIX.TBL.Table_Projectile.Data.Values table_projecttileInCurRound = CYVATIX.TBL.Table_Projectile.Data.GetItem(table_skillInCurRound._projectile);
		if(table_projecttileInCurRound == null)
		{
			return Vector3.zero;
		}

		GlobalDefines.IgrasAnimationType animType = _animator.GetSkillAnim(table_skillInCurRound);
		
		AnimationClip animClip = _animator.GetClip(animType);
		float throwEventTime = _animator.GetEventTime(animType, "EventThrowProjectile");
		animClip.SampleAnimation(_model, throwEventTime);
		
		return GetSpecialPos(table_projecttileInCurRound._firePosition);
	}

	/// <summary>
	/// A missing model or shadow mark is logged and the call does nothing.
	/// </summary>
	public void ShowShadowMark(bool show)
	{
		if(_model == null)
		{
			Debug.LogError("model is null");
			return;
		}

		IgrasShadowMark shadowMark = _model.GetComponentInChildren<IgrasShadowMark>();
		if(shadowMark == null)
		{
			Debug.LogError("shadow mark is null");
			return;
		}

		shadowMark.Show(show);
	}

	/// <summary>
	/// Runs for the life of the object. The gauge drains only while it is strictly between 0 and 1,
	/// so a full gauge stays full. Unscaled time means the game time scale does not change the
	/// drain. At a drain rate of 0.1 per second, a gauge of 0.5 reaches 0 in 5 seconds.
	/// </summary>
	IEnumerator CoDoubleGaugeDown()
	{
		while(true)
		{
			if(_doubleGauge > 0.0f && _doubleGauge < 1.0f)
			{
				_doubleGauge -= Time.unscaledDeltaTime * _tableInfo._doubleGaugeDown;
				if(_doubleGauge < 0.0f) _doubleGauge = 0.0f;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Repeated show calls keep the one existing instance. Hiding despawns it and clears the field,
	/// so the next show spawns a fresh one.
	/// </summary>
	public void ShowDoubleDamageEffect(bool isShow)
	{
		if(isShow)
		{
			if(_doubleDamageEffect == null)
			{
				_doubleDamageEffect = ObjectPools.Instance.SpawnEffect("ef_1basic_fullgauge", transform, transform.position, transform.eulerAngles, false);
			}
		}
		else
		{
			if(_doubleDamageEffect != null)
			{
				ObjectPools.Instance.Despawn(_doubleDamageEffect);
				_doubleDamageEffect = null;
			}
		}
	}
}
