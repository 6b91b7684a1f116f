/*
 * Runs a small frame-driven state machine on a MonoBehaviour, plus string helpers for compressed
 * Base64 text and localization lookup. TranscationManager is bound to a MonoBehaviour by Init,
 * which starts the Excute coroutine on it. Register then creates one instance per state type and
 * hands the manager to it through AbstractState.Init. Arouse queues a registered type, and each
 * frame Excute enters at most one queued state through its OnEnterAction, then calls the current
 * state's OnUpdateAction. Uninit unbinds every state, drops queued work and stops the coroutine,
 * so Register and Arouse return false until Init is called again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.FSM
{
    public abstract class AbstractState : IState
    {
        protected string DebugString;

        public abstract Action OnEnterAction { get; }
        public abstract Action OnUpdateAction { get; }

        protected AbstractState()
        {
        }

        /// <summary>
        /// Manager this state is bound to; set by Init and cleared by Unit.
        /// </summary>
        protected ITranscation Parent { get; private set; }

        /// <summary>
        /// Binding to a new container first runs Unit on the old binding, so an override of Unit
        /// still sees the previous Parent before it is replaced.
        /// </summary>
        public void Init<TTranscation>(TTranscation container)
            where TTranscation : ITranscation
        {
            if (Parent != null)
            {
                Unit();
            }
            this.Parent = container;
        }

        /// <summary>
        /// Overrides must call the base for Parent to be cleared; TranscationManager.Uninit calls
        /// this on every registered state.
        /// </summary>
        public virtual void Unit()
        {
            Parent = null;
        }
    }

    public static class StringExtension
    {
        /// <summary>
        /// Text goes to UTF-8 bytes, then through CLZF2.Compress, then to Base64; any exception,
        /// such as the one from a null string, yields an empty string.
        /// </summary>
        public static string SimpleEncode(this string target)
        {
            try
            {
                return Convert.ToBase64String(CLZF2.Compress(System.Text.Encoding.UTF8.GetBytes(target)));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reverses SimpleEncode; bad Base64 or any other failure returns an empty string instead
        /// of throwing.
        /// </summary>
        public static string SimpleDecode(this string target)
        {
            try
            {
                return System.Text.Encoding.UTF8.GetString(CLZF2.Decompress(Convert.FromBase64String(target)));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string ToLoc(this string target)
        {
            return Localization.instance.Get(target);
        }
    }
    public sealed class TranscationManager : ITranscation
    {
        private MonoBehaviour _container;

        private readonly object _locker = new object();

        private readonly Dictionary<Type, IState> _statesInstance = new Dictionary<Type, IState>();

        private readonly List<Type> _toDoStates = new List<Type>();

        private readonly List<Type> _waitingStates = new List<Type>();

        public TranscationManager()
        {
        }

        public Type CurrentState { get; private set; }

        /// <summary>
        /// Returns null while unbound; asking for a type the bound container is not throws
        /// InvalidCastException from the cast.
        /// </summary>
        public TContainer GetContainer<TContainer>() where TContainer : MonoBehaviour
        {
            if (_container == null)
            {
                return null;
            }

            return (TContainer)_container;
        }

        /// <summary>
        /// Passing the container that is already bound does nothing. StopAllCoroutines halts every
        /// coroutine on the new container, not just Excute, before Excute is started.
        /// </summary>
        public void Init<TContainer>(TContainer container)
            where TContainer : MonoBehaviour
        {
            if (_container == container)
            {
                return;
            }

            if (_container != null)
            {
                Uninit();
            }

            _container = container;

            _container.StopAllCoroutines();
            _container.StartCoroutine(Excute());
        }

        public void Uninit()
        {
            //clear instance
            foreach (KeyValuePair<Type, IState> kv in _statesInstance)
            {
                kv.Value.Unit();
            }

            lock (_locker)
            {
                _waitingStates.Clear();
            }
            _toDoStates.Clear();
            _statesInstance.Clear();
            if (_container != null)
            {
                _container.StopAllCoroutines();
            }
            _container = null;
        }

        /// <summary>
        /// Fails while unbound; registering the same type twice keeps the first instance.
        /// </summary>
        public bool Register(System.Type stateClass)
        {
            if (_container == null)
            {
                return false;
            }

            InitNewState(stateClass);
            return true;
        }

        public bool IsRegisted(Type stateID)
        {
            if (_container == null)
            {
                return false;
            }

            return _statesInstance.ContainsKey(stateID);
        }

        /// <summary>
        /// Only queues the type; Excute enters it on a later frame, so CurrentState does not change
        /// here.
        /// </summary>
        public bool Arouse(Type stateID)
        {
            if (_container == null)
            {
                UnityEngine.Debug.LogError("[SM]" + this.GetType() + ">>>Arouse._container is not Enum!");
                return false;
            }

            if (!_statesInstance.ContainsKey(stateID))
            {
                UnityEngine.Debug.LogError("[SM]" + this.GetType() + ">>>Arouse.error newState:" + stateID);
                return false;
            }

            lock (_locker)
            {
                _waitingStates.Add(stateID);
                return true;
            }
        }

        public string DebugString
        {
            get;
            set;
        }

        /// <summary>
        /// Each frame it yields first, then moves queued types under the lock, then enters one. For
        /// example, A and B aroused in the same frame are entered on the next two frames, and each
        /// is updated on its entry frame.
        /// </summary>
        private IEnumerator Excute()
        {
            while (true)
            {
                yield return null;
                lock (_locker)
                {
                    if (_waitingStates.Count != 0 )
                    {
                        _toDoStates.AddRange(_waitingStates);
                        _waitingStates.Clear();
                    }
                }

                if (_toDoStates.Count != 0)
                {
                    //read a new mission
                    CurrentState = _toDoStates[0];
                    _toDoStates.RemoveAt(0);
                    DebugString = string.Empty;

                    if (_statesInstance[CurrentState].OnEnterAction != null)
                    {
                        _statesInstance[CurrentState].OnEnterAction();
                    }
                }

                //update 
                if (CurrentState != null && _statesInstance.ContainsKey(CurrentState) && _statesInstance[CurrentState].OnUpdateAction != null)
                {
                    _statesInstance[CurrentState].OnUpdateAction();
                }
            }
        }

        private void InitNewState(System.Type stateClass)
        {
            if (!_statesInstance.ContainsKey(stateClass))
            {
                // The true argument lets Activator use a non-public parameterless constructor,
                // such as AbstractState's protected one.
                _statesInstance[stateClass] = (IState)Activator.CreateInstance(stateClass, true);
                _statesInstance[stateClass].Init(this);
            }
        }
    }
}
