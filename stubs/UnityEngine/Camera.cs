// Stand-in for the Unity engine's Camera (UnityEngine): Camera.main and an orthographic ScreenPointToRay.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Host.cameras)
					if (!c.destroyed && c.enabled && c.go.activeInHierarchy && c.go.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>Orthographic: the screen centre is the camera's position, orthographicSize world units are half the screen height.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float unit = 2f * m_OrthographicSize / Screen.height;
			Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * unit, (position.y - Screen.height * 0.5f) * unit, 0f);
			Transform t = transform;
			Quaternion q = t.rotation;
			return new Ray(t.position + q * local, q * Vector3.forward);
		}
	}
}
