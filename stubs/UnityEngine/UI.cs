// Stand-in for the Unity engine's UI (UnityEngine.UI): Text, Image, Button, Toggle and InputField keep what is set; the host
// "clicks" by invoking onClick (or setting isOn / invoking onEndEdit).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = string.Empty;
		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>A change raises onValueChanged.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = string.Empty;
		[SerializeField] Text m_TextComponent;

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }

		/// <summary>Also shows the text in textComponent, as Unity's field does.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? string.Empty;
				if (m_TextComponent != null) m_TextComponent.text = m_Text;
			}
		}
	}
}
