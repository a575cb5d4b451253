/*
 * Queries a web endpoint once on Start and publishes whether a sale runs in the static SaleState
 * and SaleText, showing this object's Image during a sale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SaleInfoLabel : MonoBehaviour {

	public enum Sale {unknown = 0, sale = 1, noSale = 2}

	public static Sale SaleState = Sale.unknown;
	public static string SaleText;

	// Use this for initialization
	IEnumerator Start () 
	{
		Image saleImage = GetComponent<Image>();

		string url = "http://www.game-studio.example/BomberDudeSale.php";
		
		WWW request = new WWW (url);
		yield return request;
		
		if (request.error != null) {
			SaleState = Sale.noSale;
			yield break;
		}
		
		// The reply's first '|'-separated part must parse as true, and its second part becomes the
		// sale text.
		string[] textInfo = request.text.Split(new char[] {'|'});
		
		bool requestValue;
		bool success = bool.TryParse (textInfo[0], out requestValue);
		
		if(success && requestValue)
		{
			SaleState = Sale.sale;
			SaleText = textInfo[1];
			saleImage.enabled = true;
		}
		else
			SaleState = Sale.noSale;
	}
}
