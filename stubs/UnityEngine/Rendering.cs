// Stand-in for the Unity engine's rendering components (UnityEngine): Renderer, MeshRenderer, Material, TextMesh, GUITexture.
// Nothing is drawn; they keep what the scripts set and read.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material() { name = "Material"; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials;
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>This renderer's own copy of its material, made on first use (like Unity).</summary>
		public Material material
		{
			get { Instance(); return m_Materials[0]; }
			set { m_Materials = new[] { value }; instanced = true; }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
		}

		void Instance()
		{
			if (instanced) return;
			instanced = true;
			if (m_Materials == null || m_Materials.Length == 0) m_Materials = new[] { new Material() };
			for (int i = 0; i < m_Materials.Length; i++)
				m_Materials[i] = m_Materials[i] == null ? new Material() : new Material(m_Materials[i]);
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		[SerializeField] string m_Text = string.Empty;
		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public class GUITexture : Behaviour
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_PixelInset;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect pixelInset { get { return m_PixelInset; } set { m_PixelInset = value; } }
	}
}
