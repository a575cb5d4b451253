/*
 * Keeps the player's name in PlayerPrefs under the key Name. Start shows the saved value or the
 * field's own text, and the field is saved at the end of editing and on each frame unless it reads
 * exactly Name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NameMenu : MonoBehaviour 
{
	private InputField nameField;

	void Start () 
	{
		nameField = transform.FindChild ("name").GetComponent<InputField>();
		nameField.onEndEdit.AddListener (nameField_OnSubmit);
		nameField.text= PlayerPrefs.GetString("Name", nameField.text);
		nameField.textComponent.text= PlayerPrefs.GetString("Name", nameField.text);
	}
	
	void nameField_OnSubmit (string name) {
		PlayerPrefs.SetString ("Name", name);
	}

	void Update () {
		if(nameField.text != "Name")
			PlayerPrefs.SetString ("Name", nameField.text);
	}
}
