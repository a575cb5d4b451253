/*
 * Gives one lazily found or created debug object that survives scene loads and shows text on its
 * child TextMesh.
 */
using UnityEngine;

public class MobileDebug : MonoBehaviour
{
	private const int layer = 15;
	private const int mask = 1 << layer;
	
	private TextMesh textMesh;
	
	private static MobileDebug _instance = null;
	public static MobileDebug instance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = FindObjectOfType( typeof( MobileDebug ) ) as MobileDebug;
				if ( _instance == null )
				{
					GameObject go = Instantiate( Resources.Load ( "MobileDebug/mobile_debug", typeof( GameObject ) ) ) as GameObject;
					_instance = go.GetComponent<MobileDebug>();
				}
				// Runs once per cached instance, both for a scene object and for one instantiated
				// from the prefab.
				_instance.textMesh = _instance.transform.FindChild( "text" ).GetComponent<TextMesh>();
			}
      
			return _instance;
		}
	}
	
	public string text
	{
	  get {
	    return textMesh.text;
	  }
	  set {
	    textMesh.text = value;
	  }
	}
	
	void Awake ()
	{
	  DontDestroyOnLoad(gameObject);
	}
}
