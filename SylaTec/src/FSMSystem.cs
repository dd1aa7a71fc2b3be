/*
 * Keeps a table of states keyed by FSMStateEnum and tracks which key is current. A transition runs
 * the old state's DoBeforeLeaving, then the new state's DoBeforeEntering, then records the new
 * key. None is registered at construction, so the current key is always in the table.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SylaTec
{
    /// <summary>
    /// Both hooks do nothing by default, so a subclass overrides only the ones it needs.
    /// </summary>
    public abstract class FSMState
    {
        public virtual void DoBeforeEntering()
        {

        }

        public virtual void DoBeforeLeaving()
        {

        }
    }
    public class FSMSystem
    {
        private Dictionary<FSMStateEnum, FSMState> _stateDic = null;
        private FSMStateEnum _curState;
        public FSMStateEnum CurState
        {
            get { return _curState; }
        }

        public FSMSystem()
        {
            _stateDic = new Dictionary<FSMStateEnum, FSMState>();
            // Registering None first lets Transition index the current key directly before any
            // other state exists.
            _stateDic.Add(FSMStateEnum.None, new NoneState());
            _curState = FSMStateEnum.None;
        }

        public void AddState(FSMStateEnum id, FSMState fSMState)
        {
            // A duplicate id is ignored, so the first state registered for a key is kept.
            if (!_stateDic.ContainsKey(id))
            {
                _stateDic.Add(id, fSMState);
            }
        }

        public void Transition(FSMStateEnum id)
        {
            // An unknown id is ignored and the current state stays the same. Passing the current
            // id runs its leave and enter hooks again.
            if (_stateDic.ContainsKey(id))
            {

                if (_stateDic[_curState] != null)
                {
                    _stateDic[_curState].DoBeforeLeaving();
                }
                if (_stateDic[id] != null)
                {
                    _stateDic[id].DoBeforeEntering();
                }
                _curState = id;

            }
        }
    }
    public class NoneState : FSMState
    {
        public override void DoBeforeEntering()
        {
            base.DoBeforeEntering();

        }

        public override void DoBeforeLeaving()
        {
            base.DoBeforeLeaving();
        }
    }
}
