/*
 * Shows the bomb model that matches a bomb_skins store item, for player-owned bombs only. Setup
 * must be called to subscribe to equip events and apply the currently equipped skin, and OnDestroy
 * removes that subscription. SetPreview shows a skin for a while, and EndPreview goes back to
 * whatever is equipped.
 */
using UnityEngine;
using Soomla.Store;

public class BombSkins : MonoBehaviour
{
	public GameObject owner;
	public string skin;

	public void Setup()
	{
		if(owner.tag == "Player")
		{
			StoreEvents.OnGoodEquipped += OnGoodEquipped;

			foreach(VirtualGood vg in StoreInfo.GetVirtualGoods())
			{
				if(vg is EquippableVG && StoreInventory.IsVirtualGoodEquipped(vg.ItemId) && StoreInfo.GetCategoryForVirtualGood(vg.ItemId).Name == "bomb_skins")
				{
					SetSkin(vg.ItemId);
				}
			}
		}
	}

	void OnDestroy()
	{
		StoreEvents.OnGoodEquipped -= OnGoodEquipped;
	}
	
	void OnGoodEquipped(EquippableVG good)
	{
		if(StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == "bomb_skins")
		{
			SetSkin(good.ItemId);
		}
	}
	
	public void SetSkin(string skin)
	{
		this.skin = skin;

		// An empty id is still stored in the skin field but leaves the models as they are.
		if(skin != string.Empty)
		{
			Transform standartBomb = transform.FindChild("bomb/standart");
			Transform pumpkin = transform.FindChild("bomb/pumpkin");
			Transform dynamit = transform.FindChild("bomb/dynamit");

			// The id is matched by substring in this order, so an id with none of the three words
			// leaves every model unchanged. Only the standart model gets a texture, loaded from
			// Resources at Bomb/ plus the id.
			if(skin.Contains("standart"))
			{
				standartBomb.gameObject.SetActive(true);
				pumpkin.gameObject.SetActive(false);
				dynamit.gameObject.SetActive(false);

				standartBomb.renderer.material.mainTexture = Resources.Load<Texture2D>("Bomb/" + skin);
			}
			else if(skin.Contains("pumpkin"))
			{
				standartBomb.gameObject.SetActive(false);
				dynamit.gameObject.SetActive(false);
				pumpkin.gameObject.SetActive(true);
			}
			else if(skin.Contains("dynamit"))
			{
				standartBomb.gameObject.SetActive(false);
				pumpkin.gameObject.SetActive(false);
				dynamit.gameObject.SetActive(true);
			}
		}
	}

	public void SetPreview(string skin)
	{
		if(skin == string.Empty || owner.tag != "Player")
			return;
		
		SetSkin(skin);
	}

	public void EndPreview()
	{
		if(owner.tag != "Player")
			return;

		foreach(VirtualGood vg in StoreInfo.GetVirtualGoods())
		{
			if(vg is EquippableVG && StoreInventory.IsVirtualGoodEquipped(vg.ItemId) && StoreInfo.GetCategoryForVirtualGood(vg.ItemId).Name == "bomb_skins")
			{
				SetSkin(vg.ItemId);
			}
		}
	}
}
