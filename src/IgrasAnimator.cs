/*
 * Drives a fighter's Animator by firing triggers named after animation types, and answers timing
 * questions from the serialized clips. Awake builds two maps, one from type to state name and one
 * from type to clip, and every later call depends on them. Preview coroutines run outside battle:
 * they loop or play once the idle, victory and skill moves, spawn skill effects and wait on clip
 * lengths. Animation events in the clips call the Event methods, which broadcast hit, grab, throw
 * and knockback messages for the Igras set through SetIgras.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GlobalDefines;
using CYVATIX.TBL;

public class IgrasAnimator : MonoBehaviour
{
	/// <summary>
	/// Taken from the same GameObject in Awake. Every query and trigger below reads layer 0 of it,
	/// so Awake must have run first.
	/// </summary>
	private Animator _animator;

   // 인게임에서 사용되는 애니메이션
   // Idle
	[SerializeField]
	private AnimationClip _clipIdle;
   // Move
	[SerializeField]
	private AnimationClip _clipMove;
   // Victory
	[SerializeField]
	private AnimationClip _clipVictory;
   // Lose
	[SerializeField]
	private AnimationClip _clipLose;
   // Item
	[SerializeField]
	private AnimationClip _clipItem;
   // Recover HP
	[SerializeField]
	private AnimationClip _clipRecov;
   // Evasion
	[SerializeField]
	private AnimationClip _clipEva;
   // Defense
	[SerializeField]
	private AnimationClip _clipDef;
	// Skill 1
	[SerializeField]
	private AnimationClip _clipSkill1;
	// Skill 2
	[SerializeField]
	private AnimationClip _clipSkill2;
	// Skill 3
	[SerializeField]
	private AnimationClip _clipSkill3;
	// Skill 4
	[SerializeField]
	private AnimationClip _clipSkill4;
	// Skill 5
	[SerializeField]
	private AnimationClip _clipSkill5;
	// Skill 6
	[SerializeField]
	private AnimationClip _clipSkill6;
	// Skill 7
	[SerializeField]
	private AnimationClip _clipSkill7;
	// Attack 1
	[SerializeField]
	private AnimationClip _clipAtt1;
	// Attack 2
	[SerializeField]
	private AnimationClip _clipAtt2;
	// Damage 1
	[SerializeField]
	private AnimationClip _clipDam1;
	// Damage 2
	[SerializeField]
	private AnimationClip _clipDam2;
   // Grabbed
	[SerializeField]
	private AnimationClip _clipGrabbed;

	/// <summary>
	/// Set through SetIgras. It stays null for fighters shown outside battle; then the Event
	/// methods do nothing and GetSkillAnim looks the fighter up by the skill's owner instead.
	/// </summary>
	private Igras _igras;

	// AnimationType, Anim name
	// 애니메이션 타입에 따른 애니메이션 이름. _animNameList로 관리함.
   private Dictionary<IgrasAnimationType, string> _animNameList =
       new Dictionary<IgrasAnimationType, string>();

   // AnimatiionType, AnimationClip
   // 애니메이션 타입에 따른 클립.   _clips로 관리함.
   private Dictionary<IgrasAnimationType, AnimationClip> _clips = 
		new Dictionary<IgrasAnimationType, AnimationClip>();

	// 루트에서 자식이들이 가지고 잇음
	public void SetIgras(Igras igras)
	{
		_igras = igras;
	}

	private void Awake()
	{
		_animator = GetComponent<Animator>();
		InitAnimNameList();
        InitAnimClips();
	}

    void InitAnimClips()
    {
      // Only assigned clips get an entry. For a type whose field was left empty, GetClip logs an
      // error and returns null, and GetAnimLength then reports 0.
      if (_clipIdle)    {  _clips.Add(IgrasAnimationType.idle, _clipIdle);    }
      if (_clipMove)    {  _clips.Add(IgrasAnimationType.move, _clipMove);    }
      if (_clipVictory) {  _clips.Add(IgrasAnimationType.victory, _clipVictory);  }
      // victory_to_idle reuses the victory clip, so its length and events match victory even
      // though it is a separate Animator state.
      if (_clipVictory) {  _clips.Add(IgrasAnimationType.victory_to_idle, _clipVictory);  }
      if (_clipLose)    {  _clips.Add(IgrasAnimationType.lose, _clipLose);    }
      if (_clipItem)    {  _clips.Add(IgrasAnimationType.item, _clipItem);    }
      if (_clipRecov)   {  _clips.Add(IgrasAnimationType.recov, _clipRecov);  }
      if (_clipEva)     {  _clips.Add(IgrasAnimationType.eva, _clipEva);  }
      if (_clipDef)     {  _clips.Add(IgrasAnimationType.def, _clipDef);  }
		if (_clipSkill1) { _clips.Add(IgrasAnimationType.skill1, _clipSkill1); }
		if (_clipSkill2) { _clips.Add(IgrasAnimationType.skill2, _clipSkill2); }
		if (_clipSkill3) { _clips.Add(IgrasAnimationType.skill3, _clipSkill3); }
		if (_clipSkill4) { _clips.Add(IgrasAnimationType.skill4, _clipSkill4); }
		if (_clipSkill5) { _clips.Add(IgrasAnimationType.skill5, _clipSkill5); }
		if (_clipSkill6) { _clips.Add(IgrasAnimationType.skill6, _clipSkill6); }
		if (_clipSkill7) { _clips.Add(IgrasAnimationType.skill7, _clipSkill7); }
      if (_clipAtt1)    {  _clips.Add(IgrasAnimationType.att1, _clipAtt1);    }
      if (_clipAtt2)    {  _clips.Add(IgrasAnimationType.att2, _clipAtt2);    }
      if (_clipDam1)    {  _clips.Add(IgrasAnimationType.dam1, _clipDam1);     }
      if (_clipDam2)    {  _clips.Add(IgrasAnimationType.dam2, _clipDam2);     }
      if (_clipGrabbed) {  _clips.Add(IgrasAnimationType.grabbed, _clipGrabbed);     }
   }

	// 타입에 맞는 스트링 이름을 매칭시키는 리스트
	void InitAnimNameList()
	{
		// Each string must equal an Animator state name under Base Layer, since IsCurrentPlay
		// hashes "Base Layer.<name>". It must also equal a trigger parameter of the same name,
		// since PlayAnimation fires it.
		_animNameList.Add(IgrasAnimationType.idle, "anim_idle");
		_animNameList.Add(IgrasAnimationType.move, "anim_move");
		_animNameList.Add(IgrasAnimationType.victory, "anim_victory");
		_animNameList.Add(IgrasAnimationType.victory_to_idle, "anim_victory_to_idle");
		_animNameList.Add(IgrasAnimationType.lose, "anim_lose");
		_animNameList.Add(IgrasAnimationType.item, "anim_item");
		_animNameList.Add(IgrasAnimationType.recov, "anim_recov");
		_animNameList.Add(IgrasAnimationType.eva, "anim_eva");
		_animNameList.Add(IgrasAnimationType.def, "anim_def");
		_animNameList.Add(IgrasAnimationType.skill1, "anim_skill1");
		_animNameList.Add(IgrasAnimationType.skill2, "anim_skill2");
		_animNameList.Add(IgrasAnimationType.skill3, "anim_skill3");
		_animNameList.Add(IgrasAnimationType.skill4, "anim_skill4");
		_animNameList.Add(IgrasAnimationType.skill5, "anim_skill5");
		_animNameList.Add(IgrasAnimationType.skill6, "anim_skill6");
		_animNameList.Add(IgrasAnimationType.skill7, "anim_skill7");
		_animNameList.Add(IgrasAnimationType.att1, "anim_att1");
		_animNameList.Add(IgrasAnimationType.att2, "anim_att2");
		_animNameList.Add(IgrasAnimationType.dam1, "anim_dam1");
		_animNameList.Add(IgrasAnimationType.dam2, "anim_dam2");
		_animNameList.Add(IgrasAnimationType.grabbed, "anim_grabbed");
	}


	string GetAnimName(IgrasAnimationType aniType)
	{
		// Types missing from the map log an error instead of throwing.
		if (!_animNameList.ContainsKey(aniType))
		{
			Debug.LogError(string.Format( "GetAnimName error({0})", aniType.ToString()));
			return string.Empty;
		}

		return _animNameList[aniType];
	}


	/// <summary>
	/// 인자로 넘어온 타입에 해당하는 애니메이션 클립(Unity::AnimationClip) 반환
	/// </summary>
	public AnimationClip GetClip(IgrasAnimationType aniType)
	{
		if (!_clips.ContainsKey(aniType))
		{
			Debug.LogError(string.Format( "GetClip error(object name = {0}, clip name = {1})", gameObject.name, aniType.ToString()));
			return null;
		}
		return _clips[aniType];
	}
	/// <summary>
	/// 현재 재생중인 애니메이션 타입 반환
	/// </summary>
	public IgrasAnimationType GetCurrentAnimType()
	{
		// Checks types in enum declaration order and returns the first whose state hash matches
		// layer 0. During a transition this is the state being left, not the one being entered
		// (see IsNextPlay). Falls back to idle when no type matches.
		foreach (IgrasAnimationType animType in Enum.GetValues(typeof(IgrasAnimationType)))
		{
			if (IsCurrentPlay(animType))
			{
				return animType;
			}
		}
		return IgrasAnimationType.idle;
	}
	/// <summary>
	/// 인자로 넘어온 타입에 해당하는 애니메이션 클립의 런타임 시간 반환
	/// </summary>
	public float GetAnimLength(IgrasAnimationType aniType)
	{
		AnimationClip animClip = GetClip(aniType);
		if (animClip != null)
		{
			return animClip.length;
		}

		return 0f;
	}
	/// <summary>
	/// 현재 재생중인 애니메이션 클립의 런타임 시간 반환
	/// </summary>
    public float GetCurAnimLength()
    {
        // Length in seconds of the layer 0 state as the Animator reports it. This follows the
        // state's own clip, not this component's clip map.
        return _animator.GetCurrentAnimatorStateInfo(0).length;
    }
	/// <summary>
	/// 현재 재생중인 시간 반환 (0초부터 ~ 런타임시간 사이)
	/// </summary>
    public double GetCurAnimCurrentTime()
    {
        // normalizedTime counts completed loops in its integer part. For a looping 2 s state at
        // normalizedTime 1.5 this returns 3.0, not 1.0.
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime * GetCurAnimLength();
    }
	/// <summary>
	/// 인자로 넘어온 타입에 해당하는 애니메이션이 재생중인지 구해서 반환
	/// </summary>
	public bool IsCurrentPlay(IgrasAnimationType aniType)
	{
		// Compares full path hashes, so the state must sit directly under Base Layer. A state
		// inside a sub-state machine has a longer path and would not match.
		int id = Animator.StringToHash(string.Format("Base Layer.{0}", GetAnimName(aniType)));
		if (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == id)
		{

			return true;
		}
		return false;
	}
	/// <summary>
	/// 다음 재생되는 애니메이션이 인자로 넘겨진 타입에 해당하는 애니메이션인지 구해서 반환
	/// </summary>
	public bool IsNextPlay(IgrasAnimationType aniType)
	{
		int id = Animator.StringToHash(string.Format("Base Layer.{0}", GetAnimName(aniType)));
		// Outside a transition the next state info has hash 0, so this is true only while layer 0
		// is blending into the given state.
		if (_animator.GetNextAnimatorStateInfo(0).fullPathHash == id)
			return true;

		return false;
	}
	/// <summary>
	/// 애니메이션 클립의 이벤트들 중, 인자로 넘어온 타입에 해당하는 클립의 이벤트 이름과 같은 이벤트찾아서 그 이벤트의 시간 반환
	/// </summary>
	public float GetEventTime(IgrasAnimationType animType, string eventName)
	{
        // Scans from the last event backward, so with several same-named events the latest time
        // wins; EventHit events at 0.3 and 0.8 give 0.8. A missing clip or name also yields 0,
        // which cannot be told apart from an event at time 0.
        AnimationClip animClip = GetClip(animType);
        if(animClip == null){ return 0; }
        
        for (var idx_event = animClip.events.Length - 1; idx_event >= 0; --idx_event)
        {
            AnimationEvent animEvent = animClip.events[idx_event];
            if (animEvent.functionName.Equals(eventName))
            {
                return animEvent.time;
            }
        }

        return 0;
	}
	/// <summary>
	/// 애니메이션 클립의 이벤트들 중, 인자로 넘어온 타입에 해당하는 클립의 이벤트 이름과 같은 이벤트가 몇개인지 구해서 반환
	/// </summary>
	public int GetEventCount(IgrasAnimationType animType, string eventName)
	{
		// Counts by function name only and ignores event parameters. EventHit uses this to tell
		// listeners how many hits the current clip has.
		AnimationClip animClip = GetClip(animType);
		if (animClip == null){ return 0; }

		int count_event = 0;
		for(int idx_event = 0; idx_event < animClip.events.Length; idx_event++ )
		{
			if(string.Equals(animClip.events[idx_event].functionName, eventName))
			{
				++count_event;
			}
		}
		return count_event;
	}
	/// <summary>
	/// 모든 애니메이션 트리거 초기화
	/// </summary>
	void ResetTriggers()
	{
		// Clears every parameter by name, so any trigger still pending from an earlier call is
		// dropped.
		AnimatorControllerParameter[] ary_param = _animator.parameters;
		foreach(AnimatorControllerParameter eachParam in ary_param)
		{
			_animator.ResetTrigger(eachParam.name);
		}
	}
	/// <summary>
	/// 인자로 넘어온 이름과 같은 트리거 실행(SetTrigger) , 두번째 인자로 넘어온 reset 값이 true면 애니메이션 트리거 초기화 해줌.
	/// </summary>
	void SetTrigger(string trigger_name, bool reset = true )
	{
		// Resetting first keeps only the newest request pending. Without it, a trigger set earlier
		// and not yet consumed could still fire on a later frame and move to its own state.
		if (reset)
		{
			ResetTriggers();
		}
		_animator.SetTrigger(trigger_name);
	}

	/// <summary>
	/// 인게임 로비에서 재생되는 경우 호출됨
	/// </summary>
	public void PlayRandomInLobby() 
	{
		// Fires the victory_to_idle state, whose length lookups use the victory clip.
		PlayAnimation(IgrasAnimationType.victory_to_idle); 
	}
	/// <summary>
	/// 인자로 넘어온 타입에 해당하는 애니메이션 실행(SetTrigger)
	/// </summary>
	public void PlayAnimation(IgrasAnimationType aniType)
	{
		// Fires a trigger named after the type. The controller's transitions decide when the state
		// actually changes, so IsCurrentPlay may stay false for a frame or more afterwards.
		SetTrigger(GetAnimName(aniType), true);
	}
	/// <summary>
	/// 애니메이션 정지 (Director의 Stop 호출)
	/// </summary>
	public void StopAnimation()
	{
		_animator.Stop();
	}
	/// <summary>
	/// 인자에 넘어온 수치로 애니메이션 배율 설정
	/// </summary>
	public void SetAnimSpeed(float speed)
	{
		// Scales playback of every state on this Animator: 1 is normal speed and 0.5 is half
		// speed. Lengths returned by GetAnimLength are unscaled clip lengths.
		_animator.speed = speed;
	}

	/// <summary>
	/// 인자로 넘겨받은 스킬 정보에 해당하는 애니메이션 타입 구함
	/// </summary>
	public IgrasAnimationType GetSkillAnim(Table_Skill.Data.Values skillInfo)
	{
		// A null skill falls back to idle with an error, and so does an owner id that is not found
		// in Table_Igras.
		if (skillInfo == null) 
		{ 
			Debug.LogError("NO SKILL INFO");
			return IgrasAnimationType.idle; 
		}

		Table_Igras.Data.Values IgrasInfo = null;
		// With an attached Igras, its own table entry is used. Otherwise, as in a lobby preview,
		// the fighter row is looked up by the skill's owner id.
		if(_igras)
		{
			IgrasInfo = _igras.TableInfo;
		}else
		{
			IgrasInfo = (skillInfo != null) ? Table_Igras.Data.GetItem(skillInfo._owner) : null;
			if(IgrasInfo == null)
			{
				Debug.LogError("NOT FOUND A SKILL. PLEASE CHECK THE OWNER ID IN TABLE_SKILL EXCEL FILE.");
				return IgrasAnimationType.idle;
			}
		}
		IgrasAnimationType animType = IgrasAnimationType.idle;
		// The skill's position in the fighter's _skills array picks the clip, from index 0 as
		// skill1 up to index 6 as skill7; if the key sits at index 2, the result is skill3. A key
		// that is not found, or found past index 6, leaves idle.
		for (int idx_skill = 0; idx_skill < IgrasInfo._skills.Length; ++idx_skill)
		{
			if (skillInfo._key == IgrasInfo._skills[idx_skill]) // equel keys
			{
				switch (idx_skill) // verification
				{
				case 0:
					animType = IgrasAnimationType.skill1;
					break;

				case 1:
					animType = IgrasAnimationType.skill2;
					break;

				case 2:
					animType = IgrasAnimationType.skill3;
					break;

				case 3:
					animType = IgrasAnimationType.skill4;
					break;

				case 4:
					animType = IgrasAnimationType.skill5;
					break;

				case 5:
					animType = IgrasAnimationType.skill6;
					break;

				case 6:
					animType = IgrasAnimationType.skill7;
					break;
				}
				break;
			}
		}
		return animType;
	}
	/// <summary>
	/// 승리 애니메이션 미리보기 코루틴 시작 호출
	/// </summary>
	public void PlayVictoryAnimPreview(int igrasKey)
	{
		// 배틀 신에서 재생 시 호출 안함.
		if (BattleManager.Instance != null && BattleManager.Instance.IsBattleStarted) { return; }

		// Does nothing once a battle has started. Each call starts another endless loop alongside
		// any loop already running.
		StartCoroutine(VictoryAnimPreview(igrasKey));
	}
	/// <summary>
	/// 승리 애니메이션을 미리보기로 코루틴 반복 재생
	/// </summary>
	IEnumerator VictoryAnimPreview(int igrasKey)
	{
		// Looked up once. The weapon swap below expects this component on a fighter named kai.
		var specialPosition = GetComponent<IgrasSpecialPosition>();

		yield return new WaitForEndOfFrame();
		// The loop has no exit condition: it alternates idle and victory until the coroutine is
		// stopped or the GameObject is disabled or destroyed. A missing clip gives length 0, so
		// that phase lasts about one frame.
		while(true)
		{
			// For the fighter named kai, idle shows _Weapon_2 and victory shows _Weapon_1, and
			// they swap at each phase.
			if(transform.name.Equals("kai"))
			{
				specialPosition.GetSpecialTransform(Table_Enum.eIgrasSpecialPositionType._Weapon_1).gameObject.SetActive(false);
				specialPosition.GetSpecialTransform(Table_Enum.eIgrasSpecialPositionType._Weapon_2).gameObject.SetActive(true);
			}
			PlayAnimation(IgrasAnimationType.idle);
			yield return new WaitForSeconds(GetAnimLength(IgrasAnimationType.idle));

			if(transform.name.Equals("kai"))
			{
				specialPosition.GetSpecialTransform(Table_Enum.eIgrasSpecialPositionType._Weapon_1).gameObject.SetActive(true);
				specialPosition.GetSpecialTransform(Table_Enum.eIgrasSpecialPositionType._Weapon_2).gameObject.SetActive(false);
			}
			PlayAnimation(IgrasAnimationType.victory);
			yield return new WaitForSeconds(GetAnimLength(IgrasAnimationType.victory));
		}
	}
	/// <summary>
	/// 승리 애니메이션을 미리보기 코루틴 시작
	/// </summary>
	public void PlayVictoryAnimPreview_OneShot(int igrasKey)
	{
		// 배틀 신에서 재생 시 호출 안함.
		if (BattleManager.Instance != null && BattleManager.Instance.IsBattleStarted) { return; }

		StartCoroutine(VictoryAnimPreview_OneShot(igrasKey));
	}
	/// <summary>
	/// 승리 애니메이션을 미리보기로 코루틴 한번만 재생
	/// </summary>
	IEnumerator VictoryAnimPreview_OneShot(int igrasKey)
	{
		// 배틀 신에서 재생 시 호출 안함.
		if (BattleManager.Instance != null && BattleManager.Instance.IsBattleStarted) { yield break; }

		// This guard keeps a call from restarting a victory that layer 0 is already showing.
		if (!IsCurrentPlay(IgrasAnimationType.victory))
		{
			yield return new WaitForSeconds(0.1f);
			PlayAnimation(IgrasAnimationType.victory);
			yield return new WaitForSeconds(GetAnimLength(IgrasAnimationType.victory));
			PlayAnimation(IgrasAnimationType.idle);
		}
	}


	/// <summary>
	/// 스킬 애니메이션 미리보기 코루틴 시작 호출
	/// </summary>
	public void PlaySkillAnimPreview_OneShot(Table_Skill.Data.Values skillInfo)
	{
		// 배틀 신에서 재생 시 호출 안함.
		if (BattleManager.Instance != null && BattleManager.Instance.IsBattleStarted) { return; }

		StartCoroutine(SkillAnimPreview_OneShot(skillInfo));
	}
	/// <summary>
	/// 스킬 애니메이션을 미리보기로 코루틴 한번만 재생
	/// </summary>
	IEnumerator SkillAnimPreview_OneShot(Table_Skill.Data.Values skillInfo)
	{
		// 배틀 신에서 재생 시 호출 안함.
		if (BattleManager.Instance != null && BattleManager.Instance.IsBattleStarted) { yield break; }

		// Same guard as the victory one-shot, applied to the skill's mapped state. An unmapped
		// skill resolves to idle, so nothing happens if idle is playing.
		var skillAnimType = GetSkillAnim(skillInfo);
		if (!IsCurrentPlay(skillAnimType))
		{
			yield return new WaitForSeconds(0.1f);

			var specialPosition = GetComponent<IgrasSpecialPosition>();
			List<GameObject> effects = new List<GameObject>();

			PlayAnimation(skillAnimType);
			GameSoundManager.Instance.PlaySFX(skillInfo._sound);
			for (int idx_effects = 0; idx_effects < skillInfo._effects.Length; ++idx_effects)
			{
				string effectName = skillInfo._effects[idx_effects];
				// Effect names that load no prefab are skipped. Each loaded effect is parented to
				// the fighter, placed at its _Root special position (or at the fighter's own
				// position when it has no IgrasSpecialPosition) and given the fighter's rotation.
				GameObject prefabGameObj = GameManagerContainer.Instance.ResourceManager.LoadEffectPrefab(effectName);
				if (prefabGameObj != null)
				{
					var inst = Instantiate(prefabGameObj);
					inst.transform.parent = transform;
					inst.transform.position = specialPosition ? specialPosition.GetSpecialPos(CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Root) : transform.position;
					inst.transform.eulerAngles = transform.eulerAngles;
					effects.Add(inst);
				}
			}
			yield return new WaitForSeconds(GetAnimLength(skillAnimType));
			PlayAnimation(IgrasAnimationType.idle);

			// After the return to idle, effects whose particle systems have all stopped are
			// destroyed; an effect with no ParticleSystem counts as stopped. Effects still
			// emitting stay as children of the fighter.
			for(int idx_effects = 0; idx_effects < effects.Count; ++idx_effects)
			{
				var effect = effects[idx_effects];
				var particles = effect.GetComponentsInChildren<ParticleSystem>();
				bool isAlive = false;
				foreach (ParticleSystem particle in particles)
				{
					if (particle.IsAlive())
					{
						isAlive = true;
						break;
					}
				}

				if (!isAlive)
				{
					Destroy(effect);
					// Stepping the index back after RemoveAt keeps the next element from being
					// skipped. Removing index 1 of 3 moves the old index 2 into slot 1, which is
					// then checked next.
					effects.RemoveAt(idx_effects);
					--idx_effects;
				}
			}
		}
	}

	/// <summary>
	/// 인자로 넘어온 정보의 스킬 타입에 해당하는 애니메이션 실행
	/// </summary>
	public void PlaySkillAnimation(Table_Skill.Data.Values skillInfo)
	{
		PlayAnimation(GetSkillAnim(skillInfo));
	}
	/// <summary>
	/// 스킬 쓰는 애니메이션 미리보기 코루틴 시작 호출
	/// </summary>
	public void PlaySkillAnimPreview(Table_Skill.Data.Values skillInfo)
	{
		// Unlike the other previews, this one starts even while a battle is running.
		StartCoroutine(SkillAnimPreview(skillInfo));
	}
	/// <summary>
	/// 스킬 쓰는 애니메이션을 미리보기로 코루틴 반복 재생
	/// </summary>
	IEnumerator SkillAnimPreview(Table_Skill.Data.Values skillInfo)
	{
		// curAnimType works as a two-state switch. Idle phases last a fixed 2.0 s and skill phases
		// last the skill clip length, then it flips back.
		var skillAnimType = GetSkillAnim(skillInfo);
		var curAnimType = IgrasAnimationType.idle;
		var specialPosition = GetComponent<IgrasSpecialPosition>();
		List<GameObject> effects = new List<GameObject>();

		while(true)
		{
			// Each pass first destroys effects from earlier skill phases whose particles have
			// finished, so an effect that outlives one cycle is collected on a later pass.
			for (int idx_effects = 0; idx_effects < effects.Count; ++idx_effects)
			{
				var effect = effects[idx_effects];
				var particles = effect.GetComponentsInChildren<ParticleSystem>();
				bool isAlive = false;
				foreach (ParticleSystem particle in particles)
				{
					if (particle.IsAlive())
					{
						isAlive = true;
						break;
					}
				}

				if (!isAlive)
				{
					Destroy(effect);
					effects.RemoveAt(idx_effects);
					--idx_effects;
				}
			}

			if (curAnimType == IgrasAnimationType.idle)
			{
				PlayAnimation(IgrasAnimationType.idle);
				yield return new WaitForSeconds(2.0f);
				curAnimType = skillAnimType;
			}
			else
			{
				PlayAnimation(skillAnimType);
				// A fresh set of effects is spawned at every skill phase, placed and parented as
				// in the one-shot preview.
				for (int idx_effects = 0; idx_effects < skillInfo._effects.Length; ++idx_effects)
				{
					string effectName = skillInfo._effects[idx_effects];
					GameObject prefabGameObj = GameManagerContainer.Instance.ResourceManager.LoadEffectPrefab(effectName);
					if (prefabGameObj != null)
					{
						var inst = Instantiate(prefabGameObj);
						inst.transform.parent = transform;
						inst.transform.position = specialPosition ? specialPosition.GetSpecialPos(CYVATIX.TBL.Table_Enum.eIgrasSpecialPositionType._Root) : transform.position;
						inst.transform.eulerAngles = transform.eulerAngles;
						effects.Add(inst);
					}
				}
				yield return new WaitForSeconds(GetAnimLength(skillAnimType));

				curAnimType = IgrasAnimationType.idle;
			}
		}
	}

	/// <summary>
	/// 이벤트에서 호출하는 상대방 타격 처리
	/// </summary>
	public void EventHit(int index)
	{
      // Animation events also fire on fighters shown outside battle. Without an Igras there is no
      // round skill to report, so the hit is ignored.
      if (_igras == null) {   return; }

		// The action type stays Max when the round skill's attack type is none of Charge, Counter
		// or Evasion.
		eActionType _atkType = eActionType.Max;

		var skillInfo = _igras.GetSkillTableInfoInCurRound();

		switch (skillInfo._attType)
		{
		case Table_Enum.eAttType._Charge:
			_atkType = eActionType.Charge;
			break;
		case Table_Enum.eAttType._Counter:
			_atkType = eActionType.Counter;
			break;
		case Table_Enum.eAttType._Evasion:
			_atkType = eActionType.Evasion;
			break;
		}

      // index comes from the event's int parameter, and totalEvent is the number of EventHit
      // events in the current state's clip. A clip with three hit events sends 3 with each of
      // them.
      int totalEvent = GetEventCount(GetCurrentAnimType(), "EventHit");
      EventSystem.Handler.Broadcast(new EventSystem.Msg.AttackHited(_atkType, _igras.PlayerType, index, totalEvent));
	}




	/// <summary>
	/// Animation events call these methods by function name, so renaming any of them, including
	/// EvenSkillEnd, stops the clips' events from reaching them. Each one only broadcasts the
	/// attached Igras's PlayerType and returns early when SetIgras was never called.
	/// </summary>
	public void EvenSkillEnd()
	{
      if (_igras == null) {   return; }
      
      EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimSkillEnded(_igras.PlayerType));
	}
	public void EventGrabEnemy()
	{
      if (_igras == null) {   return; }

      EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimGrabEnemy(_igras.PlayerType));
	}
	public void EventThrowEnemy()
	{
      if (_igras == null) {   return; }

      EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimThrowEnemy(_igras.PlayerType));
	}
	public void EventPauseWhenThrown()
	{
      if (_igras == null) {   return; }

      EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimPauseWhenThrown(_igras.PlayerType));
	}
	public void EventUseItem()
	{
      if (_igras == null) {   return; }

      EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimUseItem(_igras.PlayerType));
	}
	public void EventKnockBackMoveEnd()
	{
      if (_igras == null) {   return; }

      EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimKnockBackMoveEnd(_igras.PlayerType));
	}
	public void EventKnockBackBeforeStandUp()
	{
      if (_igras == null) {   return; }

      EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimKnockBackBeforeStandUp(_igras.PlayerType));
	}
	public void EventKnockBackEnd()
	{
      if (_igras == null) {   return; }

      EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimKnockBackEnd(_igras.PlayerType));
	}

	public void EventThrowProjectile()
	{
		if (_igras == null) { return; }

		EventSystem.Handler.Broadcast(new EventSystem.Msg.AnimThrowProjectile(_igras.PlayerType));
	}

	/// <summary>
	/// Reads the serialized fields directly, so it works before Awake has filled the clip map.
	/// victory_to_idle has no case and returns null, while GetClip maps it to the victory clip.
	/// </summary>
	public AnimationClip GetClipInEditor(IgrasAnimationType animType)
	{
		switch (animType)
		{
		case IgrasAnimationType.idle:
			return _clipIdle;
		case IgrasAnimationType.move:
			return _clipMove;
		case IgrasAnimationType.victory:
			return _clipVictory;
		case IgrasAnimationType.lose:
			return _clipLose;
		case IgrasAnimationType.item:
			return _clipItem;
		case IgrasAnimationType.recov:
			return _clipRecov;
		case IgrasAnimationType.eva:
			return _clipEva;
		case IgrasAnimationType.def:
			return _clipDef;
		case IgrasAnimationType.skill1:
			return _clipSkill1;
		case IgrasAnimationType.skill2:
			return _clipSkill2;
		case IgrasAnimationType.skill3:
			return _clipSkill3;
		case IgrasAnimationType.skill4:
			return _clipSkill4;
		case IgrasAnimationType.skill5:
			return _clipSkill5;
		case IgrasAnimationType.skill6:
			return _clipSkill6;
		case IgrasAnimationType.skill7:
			return _clipSkill7;
		case IgrasAnimationType.att1:
			return _clipAtt1;
		case IgrasAnimationType.att2:
			return _clipAtt2;
		case IgrasAnimationType.dam1:
			return _clipDam1;
		case IgrasAnimationType.dam2:
			return _clipDam2;
		case IgrasAnimationType.grabbed:
			return _clipGrabbed;
		}

		return null;
	}
}
