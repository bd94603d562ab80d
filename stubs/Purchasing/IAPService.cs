/*
 * Stand-in for the billing service, and the two store types it names (UnityEngine.Purchasing).
 * There is no store here and nothing is paid: a purchase fails (OnPurchaseFailed) and a restore
 * fails (reported to the open buy-keys popup).
 */
using UnityEngine;
using UnityEngine.Purchasing;
using ObriTro;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public class ProductDefinition
	{
		public readonly string id;
		public readonly ProductType type;

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}
}

public class IAPService : CSingleton
{
	public static readonly ProductDefinition m_Keys = new ProductDefinition("keys_20", ProductType.Consumable);
	public static readonly ProductDefinition m_UnliKeys = new ProductDefinition("keys_unlimited", ProductType.NonConsumable);

	public static event BELRENEXAction OnPurchaseDone;
	public static event BELRENEXAction OnPurchaseFailed;

	public void Initialize()
	{
		Debug.Log("IAP: no store to connect to; " + m_Keys.id + " and " + m_UnliKeys.id + " cannot be bought");
	}

	public void BuyProductID(string productId)
	{
		Debug.Log("IAP: purchase of " + productId + " failed: no store, nothing paid");
		OnPurchaseFailed.InvokeEvent(productId, "PurchasingUnavailable");
	}

	public void RestorePurchases()
	{
		Debug.Log("IAP: restore failed: no store");
		if (UIBuyKeysScript.m_UIBuyKeysController != null) UIBuyKeysScript.m_UIBuyKeysController.onSoomlaTransactionsRestored(false);
	}
}
