using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named axes and buttons written by the touch controls and read by the game. While a joystick is
/// connected the touch controls hide and everything is read from the device instead.
/// </summary>
public static class CustomInput
{
	private static Dictionary<string, float> axes = new Dictionary<string, float>();
	private static Dictionary<string, bool> buttons = new Dictionary<string, bool>();
	private static Dictionary<string, int> releaseFrames = new Dictionary<string, int>();

	public static void SetAxis(string name, float value)
	{
		axes[name] = value;
	}

	public static float GetAxis(string name)
	{
		if (JoystickConnected())
			return Input.GetAxis(name);

		float value;
		axes.TryGetValue(name, out value);
		return value;
	}

	public static void SetButton(string name, bool value)
	{
		bool down;
		buttons.TryGetValue(name, out down);
		if (down && !value)
			releaseFrames[name] = Time.frameCount;
		buttons[name] = value;
	}

	/// <summary>
	/// A release is reported for the whole frame after the one the touch button saw it in, so
	/// every script reading once a frame sees it exactly once, before or after the button runs.
	/// </summary>
	public static bool GetButtonUp(string name)
	{
		if (JoystickConnected())
			return Input.GetButtonUp(name);

		int frame;
		return releaseFrames.TryGetValue(name, out frame) && frame == Time.frameCount - 1;
	}

	public static bool JoystickConnected()
	{
		foreach (string joystick in Input.GetJoystickNames())
		{
			if (!string.IsNullOrEmpty(joystick))
				return true;
		}
		return false;
	}
}
