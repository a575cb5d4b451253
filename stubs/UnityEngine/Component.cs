// Stand-in for the Unity engine's Component and Behaviour (UnityEngine): the link to the GameObject, lookups and the Unity 4 shortcuts.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go._transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(System.Type type) { return go.GetComponent(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Host.SendMessage(go, methodName, value, options);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { Host.SendMessage(go, methodName, null, options); }

		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return go.GetComponent<Collider2D>(); } }
		public GUITexture guiTexture { get { return go.GetComponent<GUITexture>(); } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour) Host.UpdateState((MonoBehaviour)this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && go.activeInHierarchy; } }
	}
}
