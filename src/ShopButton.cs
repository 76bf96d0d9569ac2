/*
 * A shop button for one product. It shows ShopController's price string and, once product data has
 * arrived, starts a consumable or non-consumable purchase according to ShopController. A
 * successful purchase goes back to ShopController.ConsumeProduct for its reward. While enabled it
 * listens for the data-downloaded event, and it also checks the downloaded flag directly in case
 * the data came first.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour {
	public ShopController.ShopProductsEnum product;

	public UILabel price_textMesh;

	/// <summary>
	/// Set only by OnProductsDownloaded; OnClick ignores clicks until then.
	/// </summary>
	private bool ready;

	private void Awake ()
	{
		if ( SingletonBehaviour<ShopController>.Instance.productsDataDonwloaded )
		{
			OnProductsDownloaded();
		}
		else
		{
			// Before the data arrives this shows the product's default price text, "pending...".
			UpdatePrice ();
		}
	}

	private void UpdatePrice ()
	{
		price_textMesh.text = SingletonBehaviour<ShopController>.Instance.GetPrice ( product );
	}

	private void OnEnable()
	{
		// If ShopController does not exist yet, the button never subscribes during this enable.
		if ( SingletonBehaviour<ShopController>.Instance == null )
		{
			return;
		}

		// Removed again in OnDisable, so a disabled button gets no callbacks.
		SingletonBehaviour<ShopController>.Instance.OnProductsDataDownloaded += OnProductsDownloaded;

		if ( SingletonBehaviour<ShopController>.Instance.productsDataDonwloaded )
		{
			OnProductsDownloaded();
		}
	}

	private void OnDisable()
	{
		if ( SingletonBehaviour<ShopController>.Instance != null )
		{
			SingletonBehaviour<ShopController>.Instance.OnProductsDataDownloaded -= OnProductsDownloaded;
		}
	}

	void OnProductsDownloaded()
	{
		ready = true;
		UpdatePrice();
	}

	public void OnClick()
	{
		if ( ready )
		{
			// Only the coin packs are marked consumable, so doubleCoins and removeAds go through
			// the non-consumable call.
			if ( SingletonBehaviour<ShopController>.Instance.IsConsumable( product ) )
			{
				IAP.purchaseConsumableProduct( SingletonBehaviour<ShopController>.Instance.GetProductId( product ), OnPurchase );
			}
			else
			{
				IAP.purchaseNonconsumableProduct( SingletonBehaviour<ShopController>.Instance.GetProductId( product ), OnPurchase );
			}
		}
	}

	void OnPurchase(bool purchased, string error)
	{
		// On success the enum overload runs the product's reward and OnConsumed; a failure is only
		// logged, and only when showDebug is on.
		if ( purchased )
		{
			SingletonBehaviour<ShopController>.Instance.ConsumeProduct( product );
		}
		else
		{
			if ( SingletonBehaviour<ShopController>.Instance.showDebug )
			{
				Debug.Log( "IAP - purchase failed: " + error );
			}
		}
	}
}
