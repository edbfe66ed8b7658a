/*
 * Sets up a battle summoner for one player: it loads the model, links the animator, and registers
 * an FSM whose states run Idle, Move, Cheer, then Victory or Lose. Init places the summoner at its
 * player's start position facing the opponent's start, and sets up its weapon from the summoner
 * table default and the chosen Igras's linked weapon. MoveByIgras later moves it beside its own
 * Igras.
 */
using UnityEngine;
using JiniUtilities;

public class Summoner : MonoBehaviour
{
#region 멤버 변수

    private GameObject _model = null;  
    private CYVATIX.TBL.Table_Summoner.Data.Values _tableInfo = null;
    private SummonerAnimator _animator = null;
    private SummonerWeapon _weapon = null;
    private FSMSystem<GlobalDefines.eFSM_Summoner_State> _fsm = new FSMSystem<GlobalDefines.eFSM_Summoner_State>();
    private GlobalDefines.ePlayerType _playerType = GlobalDefines.ePlayerType.Max;

#endregion

#region 프로퍼티

    public CYVATIX.TBL.Table_Summoner.Data.Values TableInfo
    {
        get { return _tableInfo; }
    }

    public SummonerAnimator Animator
    {
        get { return _animator; }
    }

    public FSMSystem<GlobalDefines.eFSM_Summoner_State> Fsm
    {
        get { return _fsm; }
    }

    public GlobalDefines.ePlayerType PlayerType
    {
        get { return _playerType; }
    }

    public SummonerWeapon Weapon
    {
        get { return _weapon; }
    }

#endregion
    
#region 메서드

    public void Init(CYVATIX.TBL.Table_Summoner.Data.Values tableInfo, int igrasKey, GlobalDefines.ePlayerType playerType)
    {
        // A null table row leaves the summoner with no model, states, or weapon.
        if(tableInfo==null)
        {
            return;
        }

        _tableInfo = tableInfo;
        _playerType = playerType;

        var igrasTableInfo = CYVATIX.TBL.Table_Igras.Data.GetItem(igrasKey);
        _model = GameManagerContainer.Instance.ResourceManager.LoadSummoner(tableInfo._key, transform, false,true);
            
        // If the model fails to load, the FSM is never populated and Animator and Weapon stay
        // null.
        if (_model ==  null)
        {
            return;
        }

        _animator = GetComponentInChildren<SummonerAnimator>();
        // The animator needs this back-reference, so the model must be loaded before the states
        // are added.
        _animator.Summoner = this;

        _fsm.AddState<SummonerState_Idle>(gameObject, GlobalDefines.eFSM_Summoner_State.Idle);
        _fsm.AddState<SummonerState_Move>(gameObject, GlobalDefines.eFSM_Summoner_State.Move);
        _fsm.AddState<SummonerState_Cheer>(gameObject, GlobalDefines.eFSM_Summoner_State.Cheer);
        _fsm.AddState<SummonerState_Victory>(gameObject, GlobalDefines.eFSM_Summoner_State.Victory);
        _fsm.AddState<SummonerState_Lose>(gameObject, GlobalDefines.eFSM_Summoner_State.Lose);
        // Starts in Idle, which waits for SummonDirectionFinished before moving.
        _fsm.ChangeState(GlobalDefines.eFSM_Summoner_State.Idle);

        transform.position = NativeSingleton<Terrain>.Instance.GetIgrasStartPosition(_playerType);
        // Faces the other player's start position; any type other than _1 is treated as facing
        // player _1.
        Vector3 targetPos = NativeSingleton<Terrain>.Instance.GetIgrasStartPosition(_playerType == GlobalDefines.ePlayerType._1 ? GlobalDefines.ePlayerType._2 : GlobalDefines.ePlayerType._1);
        transform.localEulerAngles = NativeSingleton<Terrain>.Instance.GetDirection(transform.position, targetPos);

        _weapon = GetComponentInChildren<SummonerWeapon>();
        // An unknown Igras key passes an empty linked weapon, leaving only the summoner's default.
        _weapon.Init(_tableInfo._weapon_default, igrasTableInfo != null ? igrasTableInfo._linkedWeapon : string.Empty);
    }

    /// <summary>
    /// 소환 전 연출 끝나면 아이그라스 앞으로 이동
    /// </summary>
    public void MoveByIgras()
    {
        transform.position = NativeSingleton<Terrain>.Instance.GetIgrasStartPosition(_playerType);
        // The offset is mirrored by player: (-2.5, 0, -1.5) for player _1 and (2.5, 0, 1.5)
        // otherwise.
        transform.position += _playerType == GlobalDefines.ePlayerType._1 ? new Vector3(-2.5f, 0, -1.5f) : new Vector3(2.5f, 0, 1.5f);
        Vector3 targetPos = NativeSingleton<Terrain>.Instance.GetIgrasStartPosition(_playerType);
        // The target is the unshifted start position, so the summoner turns to face where its own
        // Igras stands.
        transform.localEulerAngles = NativeSingleton<Terrain>.Instance.GetDirection(transform.position, targetPos);
    }

#endregion
}
