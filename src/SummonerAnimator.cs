/*
 * Drives a summoner's Animator by firing triggers named after each animation type. It also reports
 * clip lengths for the two types whose clips are assigned in the inspector. Awake caches the
 * Animator and fills both lookup tables, so PlayAnimation and GetAnimLength work only after it has
 * run. Every PlayAnimation clears all triggers before it sets the new one.
 */
using UnityEngine;
using System.Collections.Generic;
using GlobalDefines;

public class SummonerAnimator : MonoBehaviour {

    private Animator _animator;

    [SerializeField] private AnimationClip _idle;
    [SerializeField] private AnimationClip _lobby;

    private Summoner _summoner;

    /// <summary>
    /// Trigger names keyed by animation type. PlayAnimation passes these straight to
    /// Animator.SetTrigger, so they must match the controller's parameter names.
    /// </summary>
    private Dictionary<GlobalDefines.SummonerAnimationType, string> _animNameList = new Dictionary<GlobalDefines.SummonerAnimationType, string>();
    /// <summary>
    /// Only idle and Lobby have clips, so a length query for any other type logs an error and
    /// yields zero.
    /// </summary>
    private Dictionary<GlobalDefines.SummonerAnimationType, AnimationClip> _clips = new Dictionary<GlobalDefines.SummonerAnimationType, AnimationClip>();

    public Summoner Summoner
    {
        set
        {
            _summoner = value;
        }
    }

    void Awake()
    {
        _animator = GetComponent<Animator>();

        InitAnimNameList();
    }

    void InitAnimNameList()
    {
        _animNameList.Add(GlobalDefines.SummonerAnimationType.idle, "anim_idle");
        _animNameList.Add(GlobalDefines.SummonerAnimationType.Move, "anim_run");
        _animNameList.Add(GlobalDefines.SummonerAnimationType.Cheer, "anim_cheer");
        _animNameList.Add(GlobalDefines.SummonerAnimationType.Victory, "anim_victory");
        _animNameList.Add(GlobalDefines.SummonerAnimationType.Lose, "anim_lose");
        _animNameList.Add(GlobalDefines.SummonerAnimationType.Summon, "anim_summons");
        _animNameList.Add(GlobalDefines.SummonerAnimationType.Lobby, "anim_lobby");

        _clips.Add(GlobalDefines.SummonerAnimationType.idle, _idle);
        _clips.Add(GlobalDefines.SummonerAnimationType.Lobby, _lobby);
    }

    /// <summary>
    /// An unmapped type logs an error and returns an empty name instead of throwing.
    /// </summary>
    string GetAnimName(GlobalDefines.SummonerAnimationType aniType)
    {
        if(_animNameList.ContainsKey(aniType) == false)
        {
            Debug.LogError(string.Format("GetAnimName error({0})", aniType.ToString()));
            return string.Empty;
        }
        return _animNameList[aniType];
    }

    /// <summary>
    /// Clears every trigger parameter so that a trigger set earlier but not yet consumed cannot
    /// fire after the newly requested animation.
    /// </summary>
    void ResetTriggers()
    {
        AnimatorControllerParameter[] parameters = _animator.parameters;
        foreach(AnimatorControllerParameter parameter in parameters)
        {
            _animator.ResetTrigger(parameter.name);
        }
    }

    void SetTrigger(string trigger_name, bool reset = true)
    {
        if (reset)
        {
            ResetTriggers();
        }
        _animator.SetTrigger(trigger_name);
    }

    public void PlayAnimation(GlobalDefines.SummonerAnimationType aniType)
    {
        SetTrigger(GetAnimName(aniType), true);
    }

    /// <summary>
    /// Returns the clip length in seconds, or 0 when no clip is registered for the type. For
    /// example, Move returns 0 after GetClip logs its error.
    /// </summary>
    public float GetAnimLength(GlobalDefines.SummonerAnimationType aniType)
    {
        AnimationClip clip = GetClip(aniType);
        if(clip != null)
        {
            return clip.length;
        }
        return 0f;
    }

    public AnimationClip GetClip(GlobalDefines.SummonerAnimationType aniType)
    {
        if(_clips.ContainsKey(aniType) == false)
        {
            Debug.LogError(string.Format("GetClip error(object name = {0}, clip name = {1})", gameObject.name, aniType.ToString()));
            return null;
        }

        return _clips[aniType];
    }
}
