/*
 * Connects the game to Amazon in-app purchasing through polled flags. init and TryBuy start store
 * requests. The store's events, hooked only while the component is enabled, set the public flags
 * and keep the item list that GetAmazonItem searches by sku. Nothing in this class sets a flag
 * back to false, so a caller must clear one before waiting for the next answer.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmazonPurchase:MonoBehaviour
{
	public bool b_QueryY;

	public bool b_QueryN;

	public bool b_PurchaseY;

	public bool b_PurchaseN;

	private List<AmazonItem> a_Items = new List<AmazonItem>();

	private void OnEnable()
	{
		AmazonIAPManager.itemDataRequestFinishedEvent += ItemDataRequestFinished;
		AmazonIAPManager.itemDataRequestFailedEvent += ItemDataRequestFailed;
		AmazonIAPManager.purchaseSuccessfulEvent += PurchaseSuccessful;
		AmazonIAPManager.purchaseFailedEvent += PurchaseFailed;
	}

	private void OnDisable()
	{
		AmazonIAPManager.itemDataRequestFinishedEvent -= ItemDataRequestFinished;
		AmazonIAPManager.itemDataRequestFailedEvent -= ItemDataRequestFailed;
		AmazonIAPManager.purchaseSuccessfulEvent -= PurchaseSuccessful;
		AmazonIAPManager.purchaseFailedEvent -= PurchaseFailed;
	}

	public void init(string[] _skus)
	{
		AmazonIAP.initiateItemDataRequest(_skus);
	}

	public AmazonItem GetAmazonItem(string _sku)
	{
		for (int i=0; i<a_Items.Count; i++)
		{
			if (a_Items[i].sku == _sku)
				return a_Items[i];
		}
		return null;
	}

	public void TryBuy(string _sku)
	{
		AmazonIAP.initiatePurchaseRequest(_sku);
	}

	private void ItemDataRequestFinished(List<string> _unavailableSkus, List<AmazonItem> _items)
	{
		// The store's list replaces the cached one whole. Unavailable skus are not kept, so
		// GetAmazonItem returns null for them, as it does before any query has finished.
		a_Items = _items;
		b_QueryY = true;
	}

	private void ItemDataRequestFailed()
	{
		b_QueryN = true;
	}

	private void PurchaseSuccessful(AmazonReceipt _receipt)
	{
		b_PurchaseY = true;
	}

	private void PurchaseFailed(string _reason)
	{
		Debug.Log("Amazon purchase failed: " + _reason);
		b_PurchaseN = true;
	}
}
