// Stand-in for the Prime31 Google Play billing plug-in: answers unpaid. Only a test's own call may
// mark a product paid; then it is listed as owned and its purchase succeeds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
	}

	public class GoogleSkuInfo
	{
	}

	public static class GoogleIAB
	{
		static readonly HashSet<string> paid = new HashSet<string>();

		internal static void Reset()
		{
			paid.Clear();
		}

		internal static void MarkPaid(string productId)
		{
			paid.Add(productId);
		}

		public static void init(string publicKey)
		{
			// Raises neither billingSupportedEvent nor billingNotSupportedEvent, though the real
			// plug-in answers init with one of them.
			Engine.Say("Billing: init");
		}

		public static void queryInventory(string[] skus)
		{
			Engine.Say("Billing: query inventory " + string.Join(",", skus));
			GoogleIABManager.Inventory(skus.Where(paid.Contains).Select(s => new GooglePurchase { productId = s }).ToList(), skus.Select(s => new GoogleSkuInfo()).ToList());
		}

		public static void purchaseProduct(string sku)
		{
			Engine.Say("Billing: purchase " + sku);
			GoogleIABManager.Purchase(sku, paid.Contains(sku));
		}

		public static void consumeProduct(string sku)
		{
			// Raises no consume event, whereas the real plug-in answers with
			// consumePurchaseSucceededEvent or consumePurchaseFailedEvent.
			Engine.Say("Billing: consume " + sku);
		}
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void Inventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			queryInventorySucceededEvent?.Invoke(purchases, skus);
		}

		internal static void Purchase(string sku, bool paid)
		{
			if (paid)
			{
				purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
			}
			else
			{
				purchaseFailedEvent?.Invoke("not paid", 1);
			}
		}
	}
}
