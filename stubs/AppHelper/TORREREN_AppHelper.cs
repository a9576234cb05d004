// Stand-in for the maker's TORREREN_AppHelper SDK (IAP store, rewarded video): a store that answers unpaid; the video always completes.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class TORREREN_AppHelper : MonoBehaviour
{
	public enum PurchaseResult
	{
		Success,
		Cancel,
		Failed,
		SignatureInvalid,
		NotInitialized,
	}

	private static TORREREN_AppHelper instance;
	public static TORREREN_AppHelper Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("TORREREN_AppHelper");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TORREREN_AppHelper>();
			}
			return instance;
		}
	}

	public bool isVideoAdsAble = true;

	private string nextSuccessProductId;

	// No store here: no products
	public Product[] GetAllProduct()
	{
		return new Product[0];
	}

	// For tests only: the next purchase of this product succeeds
	public void SetNextPurchaseSuccess(string productId)
	{
		nextSuccessProductId = productId;
	}

	public void IAP_BuyProductID(string productId, Action<PurchaseResult, Product> callback)
	{
		Engine.Print("IAP_BuyProductID " + productId);
		if (productId != null && productId == nextSuccessProductId)
		{
			nextSuccessProductId = null;
			callback(PurchaseResult.Success, new Product(productId));
			return;
		}
		callback(PurchaseResult.Failed, null);
	}

	public void IAP_FinishPurchase(string productId)
	{
		Engine.Print("IAP_FinishPurchase " + productId);
	}

	public void ShowRewardedAds(Action<bool> callback)
	{
		Engine.Print("rewarded video ad shown");
		callback(true);
	}
}
