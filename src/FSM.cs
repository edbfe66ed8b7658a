/*
 * Runs a generic finite-state machine whose states are MonoBehaviour components keyed by an id.
 * AddState attaches a state component to a GameObject, stores it and binds it through Init.
 * ChangeState calls Exit on the current state, then Enter on the target with up to three
 * parameters. Each state is also an event listener, and the base Exit removes it from Handler.
 */
using UnityEngine;
using System.Collections.Generic;
using EventSystem;

public class FSMState<T> : MonoBehaviour,EventSystem.Listener
{
    protected T _id;
    private FSMSystem<T> _fsm;

    public T Id
    {
        get
        {
            return _id;
        }
    }

    protected FSMSystem<T> Fsm
    {
        get
        {
            return _fsm;
        }
    }

    /// <summary>
    /// FSM도 이벤트리스너 이다.
    /// </summary>
    /// <param name="fsm"></param>
    /// <param name="ID"></param>
    public void Init(FSMSystem<T> fsm, T ID)
    {
        _fsm = fsm;
        _id = ID;
    }

    void OnDestroy()
    {
        // Destroying the active state's component runs its Exit so its listener registration is
        // removed. Destroying an inactive state does not.
        if (_fsm.GetCurrentState() == this)
        {
            Exit();
        }
    }

    public virtual void Enter(object param1, object param2, object param3)
    {

    }

    public virtual void Exit()
    {
        Handler.RemoveListner(this);

    }

    public virtual void OnEvent(EventSystem.Msg.Base msg) { }

}

public class FSMSystem<T>
{
    private FSMState<T> _currentState = null;
    private Dictionary<T, FSMState<T>> _stateList = new Dictionary<T, FSMState<T>>();

    public T GetCurrentStateID()
    {
        // Requires a prior successful ChangeState, because _currentState starts null.
        return _currentState.Id;
    }

    public FSMState<T> GetCurrentState()
    {
        return _currentState;
    }

    public State AddState<State>(GameObject gameObj, T id) where State : FSMState<T>
    {
        // A duplicate id, a null GameObject or a failed AddComponent each yield null, and nothing
        // is stored.
        if (_stateList.ContainsKey(id))
        {
            return null;
        }
        else
        {
            if (gameObj == null)
            {
                return null;
            }
            else
            {
                State fsmState = null;

                // Unity's implicit bool also treats a destroyed GameObject as false.
                if (gameObj)
                {
                    fsmState = gameObj.AddComponent<State>();
                }

                if (fsmState == null)
                {
                    return null;
                }
                else
                {
                    _stateList.Add(id, fsmState);
                    fsmState.Init(this, id);
                    return fsmState;
                }
            }
        }
    }

    public void RemoveState(T Id)
    {
        if (!_stateList.ContainsKey(Id))
        {
            return;
        }

        // Only the dictionary entry goes. The component stays on its GameObject and, if it is
        // current, remains current.
        _stateList.Remove(Id);
    }

    public void RemoveAllState()
    {
        _stateList.Clear();
    }

    public void ChangeState(T Id, object param1 = null, object param2 = null, object param3 = null)
    {
        // An unknown id is ignored and the current state is kept.
        if (!_stateList.ContainsKey(Id))
        {
            return;
        }

        // The first transition has nothing to exit. Changing to the current id runs Exit and then
        // Enter on the same state.
        if (_currentState != null)
        {
            _currentState.Exit();
        }

        _currentState = _stateList[Id];
        _currentState.Enter(param1, param2, param3);
    }
}
