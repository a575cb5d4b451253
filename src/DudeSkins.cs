/*
 * Keeps the IDs of the current head and body skins and shows them by loading textures from
 * Resources under "Dude/" plus the ID. The dude tagged "Player" takes its skins from the store's
 * equipped goods at Awake and follows later equip events. Other dudes get theirs only through the
 * public setters. SetPreview shows a skin temporarily, and EndPreview puts the equipped ones back.
 */
using UnityEngine;
using Soomla.Store;

public class DudeSkins : MonoBehaviour
{
    public string headSkin;
    public string bodySkin;

    void Awake()
    {
        if (tag == "Player")
        {
            StoreEvents.OnGoodEquipped += OnGoodEquipped;

            // Only equippable goods that are equipped count, and store categories decide the slot.
            // A good in any other category is ignored.
            foreach (var good in StoreInfo.GetVirtualGoods())
            {
                if (good is EquippableVG && StoreInventory.IsVirtualGoodEquipped(good.ItemId))
                {
                    if (StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == "head_skins")
                    {
                        SetHeadSkin(good.ItemId);
                    }
                    else if (StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == "body_skins")
                    {
                        SetBodySkin(good.ItemId);
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        // Runs for every tag. Removing a handler that was never added does nothing.
        StoreEvents.OnGoodEquipped -= OnGoodEquipped;
    }

    void OnGoodEquipped(EquippableVG good)
    {
        if (StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == "head_skins")
        {
            SetHeadSkin(good.ItemId);
        }
        else if (StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == "body_skins")
        {
            SetBodySkin(good.ItemId);
        }
    }

    public void SetBodySkin(string skin)
    {
        bodySkin = skin;

        // An empty ID is still stored, so it will be sent to peers, but nothing on screen changes.
        if (skin != string.Empty)
        {
            transform.FindChild("body").renderer.material.mainTexture = Resources.Load<Texture2D>("Dude/" + skin);
        }
    }

    public void SetHeadSkin(string skin)
    {
        headSkin = skin;
        
        if (skin != string.Empty)
        {
            Transform std = transform.FindChild("standart_helmet");
            Transform cyl = transform.FindChild("cylinder");

            // The ID text picks the mesh: "helmet" shows the standard helmet and "hat" the
            // cylinder. An ID with neither word is stored but shown nowhere.
            if (skin.Contains("helmet"))
            {
                std.gameObject.SetActive(true);
                cyl.gameObject.SetActive(false);

                std.renderer.material.mainTexture = Resources.Load<Texture2D>("Dude/" + skin);
            }
            else if (skin.Contains("hat"))
            {
                std.gameObject.SetActive(false);
                cyl.gameObject.SetActive(true);

                cyl.renderer.material.mainTexture = Resources.Load<Texture2D>("Dude/" + skin);
            }
        }
    }

    public void SetPreview(string skin)
    {
        if (skin == string.Empty || tag != "Player")
        {
            return;
        }

        // Only head IDs contain "hat" or "helmet", so every other ID is treated as a body skin.
        if (skin.Contains("hat") || skin.Contains("helmet"))
        {
            SetHeadSkin(skin);
        }
        else
        {
            SetBodySkin(skin);
        }
    }

    public void EndPreview()
    {
        if (tag != "Player")
        {
            return;
        }

        // Restores whatever is equipped, undoing any preview on the slot it changed.
        foreach (var good in StoreInfo.GetVirtualGoods())
        {
            if (good is EquippableVG && StoreInventory.IsVirtualGoodEquipped(good.ItemId))
            {
                if (StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == "head_skins")
                {
                    SetHeadSkin(good.ItemId);
                }
                else if (StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == "body_skins")
                {
                    SetBodySkin(good.ItemId);
                }
            }
        }
    }
}
