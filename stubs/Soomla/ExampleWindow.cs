// Stand-in for the Soomla store's example window (Soomla.Store.Example): opens the window object once.
using UnityEngine;

namespace Soomla.Store.Example
{
	public class ExampleWindow : MonoBehaviour
	{
		public static void OpenWindow()
		{
			if (Object.FindObjectOfType(typeof(ExampleWindow)) == null)
				new GameObject("ExampleWindow").AddComponent<ExampleWindow>();
		}
	}
}
