/*
 * Abstract state for StateMachine; subclasses set state to the value that GetState reports.
 */
using System.Collections.Generic;

namespace ProjectBB
{
	public abstract class BaseState<T>
	{
		public List<object> subArgList = new List<object>();

		protected T state;

		public abstract void EnterState();
		public abstract void ExitState();
		public abstract void UpdateState();

		public T GetState()
		{
			return state;
		}
	}
}
