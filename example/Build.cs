using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// What the editor keeps in scene and prefab files, made by code: objects by path, UI pieces,
/// colliders and blank placeholder art.
/// </summary>
public static class Build
{
	public static GameObject Go(string name, string tag = null, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.position = position;
		return go;
	}

	/// <summary>A prefab (asset): made like a scene object, but never updated.</summary>
	public static GameObject Prefab(string name, string tag = null)
	{
		return Host.Prefab(Go(name, tag));
	}

	/// <summary>The child at the slash path, made with every missing object on the way.</summary>
	public static GameObject Child(this GameObject root, string path, Vector3 localPosition = default(Vector3))
	{
		Transform t = root.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = t.FindChild(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		if (localPosition != default(Vector3)) t.localPosition = localPosition;
		return t.gameObject;
	}

	public static T Add<T>(this GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	public static Text Label(this GameObject root, string path, string text = "")
	{
		Text label = root.Child(path).Add<Text>();
		label.text = text;
		return label;
	}

	/// <summary>An Image + Button with a "text" label child; the listener is the one kept in the scene.</summary>
	public static Button Button(this GameObject root, string path, string label, UnityAction onClick = null)
	{
		GameObject go = root.Child(path);
		go.Add<Image>().sprite = Sprite(go.name);
		Button button = go.Add<Button>();
		if (label != null) go.Label("text", label);
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	public static Renderer Mesh(this GameObject root, string path)
	{
		return root.Child(path).Add<MeshRenderer>();
	}

	/// <summary>A solid box on the cell (centre at y 0.5).</summary>
	public static void Box(this GameObject go, float size)
	{
		BoxCollider box = go.Add<BoxCollider>();
		box.size = Vector3.one * size;
		box.center = new Vector3(0f, 0.5f, 0f);
	}

	/// <summary>A trigger sphere at y 0.5.</summary>
	public static void Sphere(this GameObject go, float radius)
	{
		SphereCollider sphere = go.Add<SphereCollider>();
		sphere.radius = radius;
		sphere.center = new Vector3(0f, 0.5f, 0f);
		sphere.isTrigger = true;
	}

	public static void Box2D(this GameObject go, float width, float height)
	{
		go.Add<BoxCollider2D>().size = new Vector2(width, height);
	}

	public static Animator Animator(this GameObject go, bool rootMotion = false)
	{
		Animator animator = go.Add<Animator>();
		animator.applyRootMotion = rootMotion;
		return animator;
	}

	/// <summary>An orthographic camera: looking along +z (menus, touch controls) or down on the field.</summary>
	public static Camera Camera(string name, string tag, Vector3 position, bool topDown, float size)
	{
		GameObject go = Go(name, tag, position);
		if (topDown) go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Camera camera = go.Add<Camera>();
		camera.orthographicSize = size;
		return camera;
	}

	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	/// <summary>A blank clip one second long.</summary>
	public static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}
}
