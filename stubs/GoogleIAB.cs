// Stand-in of the Google in-app billing plug-in (billing service, not rebuilt). There is no store on this
// machine, so init reports billing as not supported and a purchase fails unpaid. Only a test's own call to
// GoogleIAB.SetStore makes the store supported, gives it products and earlier purchases, and lets a
// purchase be paid.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId;
	public string developerPayload = "";
	public string signature = "";
	public string originalJson = "";
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;
}

public class GoogleIAB
{
	static List<GoogleSkuInfo> products = null;
	static List<GooglePurchase> owned = new List<GooglePurchase>();
	static bool paid = false;

	// For tests only: a store with these products and earlier purchases; paid lets purchases succeed.
	// Null products takes the store away again.
	public static void SetStore(List<GoogleSkuInfo> storeProducts, List<GooglePurchase> purchases, bool purchasesPaid)
	{
		products = storeProducts;
		owned = purchases ?? new List<GooglePurchase>();
		paid = purchasesPaid;
	}

	public static void setAutoVerifySignatures(bool verify)
	{
	}

	public static void init(string publicKey)
	{
		if (products == null)
		{
			GoogleIABManager.billingNotSupportedEvent?.Invoke("no store on this machine");
		}
		else
		{
			GoogleIABManager.billingSupportedEvent?.Invoke();
		}
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> found = products.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(owned), found);
	}

	public static void purchaseProduct(string sku)
	{
		if (products == null || !paid)
		{
			GoogleIABManager.purchaseFailedEvent?.Invoke("unpaid: " + sku);
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku };
		owned.Add(purchase);
		GoogleIABManager.purchaseSucceededEvent?.Invoke(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			GoogleIABManager.consumePurchaseFailedEvent?.Invoke("not owned: " + sku);
			return;
		}
		owned.Remove(purchase);
		GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(purchase);
	}
}
