// Stand-in for the Batch plugin (Batch): the offer server cannot be had, so Restore fails with
// NETWORK_ERROR unless a test handed features in, and only offers a test hands in are redeemed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Batch
{
	public class BatchPlugin : MonoBehaviour
	{
		static BatchPlugin running;
		internal static List<Feature> handedFeatures;
		static List<Offer> handedOffers = new List<Offer>();

		public Push Push { get; } = new Push();
		public Unlock Unlock { get; } = new Unlock();

		public void StartPlugin(Config config)
		{
			running = this;
			RedeemHandedOffers();
		}

		void OnDestroy()
		{
			if (running == this)
				running = null;
		}

		// Test-facing: the features the server restores from now on (null: none, Restore fails again).
		public static void HandInFeatures(List<Feature> features)
		{
			handedFeatures = features;
		}

		// Test-facing: an offer for the running plugin (or the next one started).
		public static void HandInOffer(Offer offer)
		{
			handedOffers.Add(offer);
			if (running != null)
				running.RedeemHandedOffers();
		}

		void RedeemHandedOffers()
		{
			while (handedOffers.Count > 0)
			{
				Offer offer = handedOffers[0];
				handedOffers.RemoveAt(0);
				Unlock.Redeem(offer);
			}
		}
	}

	public class Push
	{
		public string GCMSenderID;
	}

	public class Unlock
	{
		public event Action<Offer> RedeemAutomaticOffer;
		public event Action<List<Feature>> RestoreSuccess;
		public event Action<FailReason> RestoreFailed;

		public void Restore()
		{
			List<Feature> features = BatchPlugin.handedFeatures;
			if (features == null)
			{
				if (RestoreFailed != null) RestoreFailed(FailReason.NETWORK_ERROR);
			}
			else if (RestoreSuccess != null)
			{
				RestoreSuccess(new List<Feature>(features));
			}
		}

		internal void Redeem(Offer offer)
		{
			if (RedeemAutomaticOffer != null) RedeemAutomaticOffer(offer);
		}
	}
}
