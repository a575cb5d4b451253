using UnityEngine;

namespace Soomla.Store.Example {
	/// <summary>
	/// Opens the store demo window as soon as the object starts.
	/// </summary>
	public class Example : MonoBehaviour {
	
		// Use this for initialization
		void Start () {
			ExampleWindow.OpenWindow();
		}
		
	}

}
