/*
 * Holds a current state and at most one queued next state; ChangeState only queues, and the switch
 * happens on the next UpdateState call.
 */
using System.Collections.Generic;

namespace ProjectBB
{
	public class StateMachine<T>
	{
		BaseState<T> curStateClass;
		BaseState<T> nextStateClass = null;

		public List<object> argList = new List<object>();

		public BaseState<T> GetCurStateClass()
		{
			return curStateClass;
		}

		public BaseState<T> GetNextStateClass()
		{
			return nextStateClass;
		}

		public void SetCurState(BaseState<T> newState)
		{
			curStateClass = newState;
		}

		public T GetCurState()
		{
			return curStateClass.GetState();
		}

		public void SetInitState(BaseState<T> initState)
		{
			curStateClass = initState;
			curStateClass.EnterState();
		}

		public void ChangeState(BaseState<T> newState, params object[] args)
		{
			// A second call before UpdateState replaces the queued state and its arguments.
			nextStateClass = newState;

			//해당 state에 들어가기 위한 조건 처리
			argList.Clear();
			foreach(object itor in args)
			{
				argList.Add(itor);
			}
		}

		public void UpdateState()
		{
			if (curStateClass == null)
				return;

			// The call that switches exits the old state and enters the new one, but skips
			// UpdateState for that call.
			if (nextStateClass != null)
			{
				curStateClass.ExitState();

				curStateClass = nextStateClass;
				nextStateClass = null;

				curStateClass.EnterState();
			}
			else
			{
				curStateClass.UpdateState();
			}
		}
	}
}
