using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's hands and eyes: objects by slash path from a root object, presses on buttons,
/// toggles, fields, keys and the screen, and what the screen shows. Program reads the commands
/// from standard input; tests may use the same calls.
/// </summary>
public static class Commands
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	/// <summary>The first active object at the path (e.g. "main_menu/main/button"), or null.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (go.transform.parent == null)
			{
				GameObject found = Find(go.transform, names, 0);
				if (found != null) return found;
			}
		return null;
	}

	static GameObject Find(Transform t, string[] names, int i)
	{
		if (t.name != names[i] || !t.gameObject.activeInHierarchy) return null;
		if (i == names.Length - 1) return t.gameObject;
		foreach (Transform child in t)
		{
			GameObject found = Find(child, names, i + 1);
			if (found != null) return found;
		}
		return null;
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>Presses the Button or flips the Toggle at the path, if active and interactable.</summary>
	public static bool Click(string path)
	{
		GameObject go = Find(path);
		if (go == null) return false;
		Button button = go.GetComponent<Button>();
		if (button != null && button.isActiveAndEnabled && button.interactable)
		{
			button.onClick.Invoke();
			return true;
		}
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle == null || !toggle.isActiveAndEnabled || !toggle.interactable) return false;
		toggle.isOn = !toggle.isOn;
		return true;
	}

	/// <summary>Enters the text into the InputField at the path and ends the edit.</summary>
	public static bool Type(string path, string text)
	{
		GameObject go = Find(path);
		InputField field = go == null ? null : go.GetComponent<InputField>();
		if (field == null || !field.interactable) return false;
		field.text = text;
		field.onEndEdit.Invoke(text);
		return true;
	}

	/// <summary>The scene, every active Text and TextMesh, and each active Animator's true bools and numbers.</summary>
	public static string Look()
	{
		StringBuilder s = new StringBuilder("scene " + Application.loadedLevel);
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			Text text = go.GetComponent<Text>();
			TextMesh mesh = go.GetComponent<TextMesh>();
			string shown = text != null && text.enabled ? text.text : mesh != null ? mesh.text : null;
			if (shown != null)
				s.Append("\ntext ").Append(PathOf(go.transform)).Append(": ").Append(shown.Replace("\n", " | "));
			Animator animator = go.GetComponent<Animator>();
			if (animator == null || !animator.enabled) continue;
			StringBuilder state = new StringBuilder();
			foreach (var p in animator.parameters)
				if (p.Value is bool) { if ((bool)p.Value) state.Append(' ').Append(p.Key); }
				else state.Append(' ').Append(p.Key).Append('=').Append(Convert.ToString(p.Value, Invariant));
			if (state.Length > 0) s.Append("\nanim ").Append(PathOf(go.transform)).Append(':').Append(state);
		}
		return s.ToString();
	}

	/// <summary>The active objects with the tag and their positions.</summary>
	public static string FindTag(string tag)
	{
		StringBuilder s = new StringBuilder();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
		{
			Vector3 p = go.transform.position;
			s.AppendFormat(Invariant, "{0} {1:0.##} {2:0.##} {3:0.##}\n", PathOf(go.transform), p.x, p.y, p.z);
		}
		return s.Length == 0 ? "none" : s.ToString().TrimEnd();
	}

	/// <summary>
	/// Plays one command line and returns the answer; frames(n) steps n frames of the game.
	/// wait S · click PATH · type PATH TEXT · key NAME · touch X Y · move X Y · release · look · find TAG
	/// </summary>
	public static string Run(string line, Action<int> frames)
	{
		string[] a = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string arg = a.Length > 1 ? a[1] : null;
		float x, y, seconds;
		KeyCode key;
		switch (a.Length == 0 ? "" : a[0])
		{
			case "wait":
				if (!float.TryParse(arg, NumberStyles.Float, Invariant, out seconds)) break;
				frames((int)Math.Round(seconds * 60f));
				return "waited " + arg;
			case "click":
				if (arg == null) break;
				return Click(arg) ? "clicked " + arg : "error: no active, interactable button or toggle at " + arg;
			case "type":
				if (a.Length < 3) break;
				return Type(arg, a[2]) ? "typed " + a[2] : "error: no active input field at " + arg;
			case "key":
				if (!Enum.TryParse(arg, true, out key)) break;
				Input.KeyDown(key);
				Input.KeyUp(key);
				frames(2);
				return "pressed " + key;
			case "touch":
			case "move":
				if (a.Length < 3 || !float.TryParse(arg, NumberStyles.Float, Invariant, out x) || !float.TryParse(a[2], NumberStyles.Float, Invariant, out y)) break;
				if (a[0] == "touch") Input.TouchDown(new Vector2(x, y));
				else Input.TouchMove(new Vector2(x, y));
				frames(1);
				return (a[0] == "touch" ? "touched " : "moved ") + arg + " " + a[2];
			case "release":
				Input.TouchUp();
				frames(2);
				return "released";
			case "look":
				return Look();
			case "find":
				if (arg == null) break;
				return FindTag(arg);
		}
		return "error: unknown command: " + line.Trim();
	}
}
