// Stand-in for the Unity engine's UnityEvent and UnityAction (UnityEngine.Events): runtime listeners, called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		/// <summary>Calls every listener; one that throws is logged like Unity's console does (Host.exceptions) and the rest still run.</summary>
		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
			{
				try { call(); }
				catch (Exception e) { Host.LogException(e); }
			}
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in calls.ToArray())
			{
				try { call(arg0); }
				catch (Exception e) { Host.LogException(e); }
			}
		}
	}
}
