// Stand-in for the engine's Animator and state machine behaviours: parameters are kept; the controllers are not here,
// so a state's behaviours run when the host enters them (EnterState).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		readonly Dictionary<Type, StateMachineBehaviour> m_behaviours = new Dictionary<Type, StateMachineBehaviour>();

		public void SetBool(string name, bool value) { m_params[name] = value; }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public bool GetBool(string name) { return m_params.TryGetValue(name, out object v) && v is bool b && b; }
		public int GetInteger(string name) { return m_params.TryGetValue(name, out object v) && v is int i ? i : 0; }
		/// The parameters set so far, as "name=value" pairs.
		public IEnumerable<KeyValuePair<string, object>> Parameters { get { return m_params; } }

		/// Runs a state machine behaviour of that type (one kept per animator) as the state it sits on is entered or left.
		public void EnterState(Type behaviour, bool exit = false)
		{
			if (!m_behaviours.TryGetValue(behaviour, out StateMachineBehaviour b))
				m_behaviours[behaviour] = b = (StateMachineBehaviour)Activator.CreateInstance(behaviour, true);
			if (exit) b.OnStateExit(this, new AnimatorStateInfo(), 0); else b.OnStateEnter(this, new AnimatorStateInfo(), 0);
		}
	}

	public struct AnimatorStateInfo { }

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
