// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): coroutines, Invoke and CancelInvoke; the Host calls the messages (Awake, Start, Update...).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn;
		internal int routineCount;
		ScriptInfo _info;
		internal ScriptInfo info { get { return _info ?? (_info = ScriptInfo.Get(GetType())); } }

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = Host.CallByName(this, methodName, value) as IEnumerator;
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}
		public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.name == methodName); }
		public void StopAllCoroutines() { Scheduler.Stop(this, null); }

		/// <summary>Calls the method by name after time seconds; skipped if the object is inactive by then.</summary>
		public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
	}
}
