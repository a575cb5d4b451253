// Stand-in for the Unity engine's Animator (UnityEngine): keeps the parameters set and read; no clips play. Root motion
// stands in for the locomotion clips: the object moves along its forward at the "Speed" float (units/s) and turns at the
// "AngularSpeed" float (rad/s); a script's OnAnimatorMove is called instead of moving the object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		/// <summary>Always a plain state: hash 0.</summary>
		public int nameHash { get { return 0; } }
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		static readonly int speedId = StringToHash("Speed"), angularSpeedId = StringToHash("AngularSpeed");
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		[SerializeField] bool m_ApplyRootMotion;

		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
		public float speed { get; set; } = 1f;
		public Vector3 deltaPosition { get; private set; }
		public Quaternion rootRotation { get; private set; } = Quaternion.identity;

		/// <summary>The parameters set so far, by name (for the host and tests).</summary>
		public IEnumerable<KeyValuePair<string, object>> parameters
		{
			get
			{
				foreach (KeyValuePair<int, object> p in values)
				{
					string name;
					yield return new KeyValuePair<string, object>(names.TryGetValue(p.Key, out name) ? name : p.Key.ToString(), p.Value);
				}
			}
		}

		/// <summary>A stable hash (FNV-1a) of the name.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			lock (names) names[(int)h] = name;
			return (int)h;
		}

		T Get<T>(int id)
		{
			object v;
			return values.TryGetValue(id, out v) && v is T ? (T)v : default(T);
		}

		public void SetFloat(int id, float value) { values[id] = value; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		/// <summary>Eases the parameter toward value: the share deltaTime/dampTime of the gap a call.</summary>
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			float current = GetFloat(id);
			values[id] = dampTime <= 0f ? value : current + (value - current) * Math.Min(1f, deltaTime / dampTime);
		}
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
		public float GetFloat(int id) { return Get<float>(id); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public void SetBool(int id, bool value) { values[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public void SetInteger(int id, int value) { values[id] = value; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		internal static bool HasAnimatorMove(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour && ((MonoBehaviour)c).isOn && ((MonoBehaviour)c).info.onAnimatorMove != null) return true;
			return false;
		}

		/// <summary>The animator step of the frame (after LateUpdate): root motion or OnAnimatorMove.</summary>
		internal static void StepAll()
		{
			int n = Host.animators.Count;
			for (int i = 0; i < n; i++)
			{
				Animator a = Host.animators[i];
				if (a.destroyed || !a.enabled || !a.go.activeInHierarchy) continue;
				Transform t = a.transform;
				a.deltaPosition = t.forward * (a.GetFloat(speedId) * a.speed * Host.dt);
				a.rootRotation = t.rotation * Quaternion.AngleAxis(a.GetFloat(angularSpeedId) * a.speed * Host.dt * Mathf.Rad2Deg, Vector3.up);
				if (HasAnimatorMove(a.go))
				{
					foreach (Component c in a.go.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.isOn && !mb.destroyed) Host.Call(mb, mb.info.onAnimatorMove, null);
					}
				}
				else if (a.m_ApplyRootMotion)
				{
					t.rotation = a.rootRotation;
					Rigidbody rb = a.go.GetComponent<Rigidbody>();
					if (rb != null) Physics.MoveBody(rb, t.position + a.deltaPosition);
					else t.position += a.deltaPosition;
				}
			}
		}
	}
}
