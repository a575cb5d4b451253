/*
 * Connects the Batch plugin on the same GameObject to the Soomla store. Start sets the push sender
 * id and API keys, hooks the unlock events, starts the plugin, then schedules a restore three
 * seconds later. Redeemed offers and restored features become store items, but only when a
 * reference matches a virtual good's item id. Restores that fail with network or unexpected errors
 * are retried.
 */
using System.Collections.Generic;
using UnityEngine;
using Batch;
using Soomla.Store;
using LitJson;

public class BatchManager : MonoBehaviour
{
	public string IOSAPIKey;
	public string AndroidAPIKey;
	public string pushId;

	BatchPlugin batchPlugin;

	void Start()
	{
		batchPlugin = GetComponent<BatchPlugin>();
		batchPlugin.Push.GCMSenderID = pushId;

		batchPlugin.Unlock.RedeemAutomaticOffer += BatchRedeemAutomaticOffer;
		batchPlugin.Unlock.RestoreSuccess +=  BatchRestoreSuccess;
		batchPlugin.Unlock.RestoreFailed += BatchRestoreFailed;

		Config bconfig = new Config();
		bconfig.IOSAPIKey = IOSAPIKey;
		bconfig.AndroidAPIKey = AndroidAPIKey;

		batchPlugin.StartPlugin(bconfig);

		// Invoke finds the method by its name string, so renaming Restore would silently stop it
		// from running.
		Invoke("Restore", 3f);
	}

	void Restore()
	{
		batchPlugin.Unlock.Restore();
	}

	/// <summary>
	/// Counts scheduled retries: failures one through six each queue another Restore ten seconds
	/// later, and the seventh returns, so at most six retries run. Other fail reasons are never
	/// retried.
	/// </summary>
	int restoreTrys = 0;
	void BatchRestoreFailed(FailReason reason)
	{
		if(reason == FailReason.NETWORK_ERROR || reason == FailReason.UNEXPECTED_ERROR)
		{
			if(restoreTrys == 6)
				return;
			
			Invoke("Restore", 10f);
			restoreTrys++;
		}
	}

	void BatchRedeemAutomaticOffer(global::Batch.Offer offer)
	{
		foreach (global::Batch.Feature feature in offer.Features)
		{
			string featureReference = feature.Reference;
			string featureValue = feature.Value;

			if (StoreInfo.GetVirtualGoods().Find(i => i.ItemId == featureReference) != null)
			{
				StoreInventory.GiveItem(featureReference, 1);
			}
		}
			
		foreach (global::Batch.Resource resource in offer.Resources)
		{
			string resourceReference = resource.Reference;
			int resourceQuantity = resource.Quantity;

			if (StoreInfo.GetVirtualGoods().Find(i => i.ItemId == resourceReference) != null)
			{
				StoreInventory.GiveItem(resourceReference, resourceQuantity);
			}
		}
	}

	void BatchRestoreSuccess(List<global::Batch.Feature> features)
	{
		foreach (global::Batch.Feature feature in features)
		{
			string featureReference = feature.Reference;
			string featureValue = feature.Value;

			if (StoreInfo.GetVirtualGoods().Find(i => i.ItemId == featureReference) != null)
			{
				StoreInventory.GiveItem(featureReference, 1);
			}
		}
	}
}
