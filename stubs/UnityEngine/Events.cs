// Stand-in for Unity's UnityEngine.Events (ProjectBB's stubs): UnityEvent with runtime and persistent (view-wired) listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// Persistent listeners as the editor wires them: a target and a method name.
		internal List<(Object target, string method)> persistent = new List<(Object, string)>();

		protected void CallPersistent(object[] arg)
		{
			foreach (var (target, method) in persistent.ToArray())
			{
				if (target == null)
					continue;
				var m = Engine.FindMethod(target.GetType(), method, 1) ?? Engine.FindMethod(target.GetType(), method, 0);
				if (m == null)
					Debug.LogException(new MissingMethodException(target.GetType().Name, method));
				else if (m.GetParameters().Length == 0)
					Engine.Call(target, m, null);
				else
				{
					var p = m.GetParameters()[0].ParameterType;
					Engine.Call(target, m, new[] { arg.Length == 1 && p.IsInstanceOfType(arg[0]) ? arg[0] : p.IsValueType ? Activator.CreateInstance(p) : null });
				}
			}
		}

		/// <summary>
		/// Each runtime listener's exception is logged and the remaining listeners still run,
		/// whereas Unity's Invoke lets the exception escape and skips the rest.
		/// </summary>
		protected static void Guard(Action act)
		{
			try
			{
				act();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();

		public void Invoke()
		{
			CallPersistent(Array.Empty<object>());
			foreach (var l in listeners.ToArray())
				Guard(() => l());
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();

		public void Invoke(T0 arg0)
		{
			CallPersistent(new object[] { arg0 });
			foreach (var l in listeners.ToArray())
				Guard(() => l(arg0));
		}
	}
}
