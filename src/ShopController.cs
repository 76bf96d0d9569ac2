/*
 * Runs in-app purchases. A static table maps each ShopProductsEnum value to a store id (bundle
 * identifier plus a suffix), a display price and a reward delegate. Awake counts launches in
 * PlayerPrefs and initializes IAP, and Start requests data for every product id. When the data
 * arrives, prices are filled in, productsDataDonwloaded is set, OnProductsDataDownloaded fires,
 * and Android items in the Purchased state are consumed. ConsumeProduct runs a product's reward
 * and then OnConsumed. DolarEuro and Tiers hold a fixed table of display prices keyed by tier
 * number.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A dollar and euro amount pair: 0.99 and 0.79 format as "$0.99" and "0.79€".
/// </summary>
public class DolarEuro
{
	public double euro_d = 0;
	public double dolar_d = 0;

	public DolarEuro ( double _dolar, double _euro )
	{
		dolar_d = _dolar;
		euro_d = _euro;
	}
	
	public string dolar { get { return "$" + dolar_d.ToString("F2"); } }

	public string euro { get { return euro_d.ToString("F2") + "€"; } }
}

public class Tiers
{
	/// <summary>
	/// Keys are not contiguous, so indexing a tier that is absent throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<int, DolarEuro> fromIOS = new Dictionary<int, DolarEuro>
	{
		{ 1, new DolarEuro( 0.99, 0.79 ) },
		{ 2, new DolarEuro( 1.99, 1.59 ) },
		{ 3, new DolarEuro( 2.99, 2.39 ) },
		{ 4, new DolarEuro( 3.99, 2.99 ) },
		{ 5, new DolarEuro( 4.99, 3.99 ) },
		{ 6, new DolarEuro( 5.99, 4.99 ) },
		{ 7, new DolarEuro( 6.99, 5.49 ) },
		{ 8, new DolarEuro( 7.99, 5.99 ) },
		{ 9, new DolarEuro( 8.99, 6.99 ) },
		{ 10, new DolarEuro( 9.99, 7.99 ) },
		{ 12, new DolarEuro( 11.99, 9.99 ) },
		{ 14, new DolarEuro( 13.99, 9.99 ) },
		{ 13, new DolarEuro( 12.99, 10.49 ) },
		{ 18, new DolarEuro( 17.99, 14.49 ) },
		{ 20, new DolarEuro( 19.99, 15.99 ) },
		{ 22, new DolarEuro( 21.99, 17.99 ) },
		{ 29, new DolarEuro( 28.99, 22.99 ) },
		{ 52, new DolarEuro( 59.99, 44.99 ) },
		{ 48, new DolarEuro( 47.99, 37.99 ) },
		{ 59, new DolarEuro( 94.99, 74.99 ) },
		{ 60, new DolarEuro( 99.99, 79.99 ) }
	};
}

public class ShopController : SingletonBehaviour<ShopController> {
	/// <summary>
	/// Set once product data has arrived; ShopButton reads it to decide whether purchases are
	/// allowed.
	/// </summary>
	[HideInInspector]
	public bool productsDataDonwloaded = false;
	public bool showDebug = false;

	/// <summary>
	/// Static initializers run in textual order, so this must stay above shopProducts; otherwise
	/// the ids would be built before the prefix exists and would lose it.
	/// </summary>
	private static readonly string iapPrefix = PluginsConfiguration.bundleIdentifier + ".";

	/// <summary>
	/// Start with an empty delegate so they can be invoked without a null check.
	/// </summary>
	public System.Action OnProductsDataDownloaded = delegate
	{
	};

	public System.Action OnConsumed = delegate
	{
	};
	
	public int gamesPlayed;
	/// <summary>
	/// Counts null product-data responses for the retry limit.
	/// </summary>
	int requestsAttempts;

	internal class ShopProduct
	{
		public string productId;
		/// <summary>
		/// Shown until the product-data response supplies a real price.
		/// </summary>
		public string price = "pending...";
		public bool consumable = false;
		public VoidDelegate OnPurchase;

		public delegate void VoidDelegate();
	}

	public enum ShopProductsEnum
	{
		coinPack1,
		coinPack2,
		coinPack3,
		coinPack4,
		coinPack5,
		doubleCoins,
		removeAds
	}

	/// <summary>
	/// Holds an entry for all seven enum values, so the enum lookups in GetPrice, GetProductId,
	/// IsConsumable and ConsumeProduct never miss.
	/// </summary>
	private static readonly Dictionary<ShopProductsEnum, ShopProduct> shopProducts = new Dictionary<ShopProductsEnum, ShopProduct>() {
	{ ShopProductsEnum.coinPack1,
		new ShopProduct() {
			productId = iapPrefix + "coin_pack1",
			consumable = true,
			OnPurchase = delegate {
				// Each coin pack adds its diamond count, saves user data and marks the user as
				// paying.
				UserData.upgradeLevel_diamonds += 50;
				UserData.Save();
				GameSettings.IS_PAID_USER = true;
			}
		}
	},
	{ ShopProductsEnum.coinPack2,
		new ShopProduct() {
			productId = iapPrefix + "coin_pack2",
			consumable = true,
			OnPurchase = delegate {
				UserData.upgradeLevel_diamonds += 200;
				UserData.Save();
				GameSettings.IS_PAID_USER = true;
			}
		}
	},
	{ ShopProductsEnum.coinPack3,
		new ShopProduct() {
			productId = iapPrefix + "coin_pack3",
			consumable = true,
			OnPurchase = delegate {
                UserData.upgradeLevel_diamonds += 500;
				UserData.Save();
				GameSettings.IS_PAID_USER = true;
			}
		}
	},
	{ ShopProductsEnum.coinPack4,
		new ShopProduct() {
			productId = iapPrefix + "coin_pack4",
			consumable = true,
			OnPurchase = delegate {
				UserData.upgradeLevel_diamonds += 1000;
				UserData.Save();
				GameSettings.IS_PAID_USER = true;
			}
		}
	},
	{ ShopProductsEnum.coinPack5,
		new ShopProduct() {
			productId = iapPrefix + "coin_pack5",
			consumable = true,
			OnPurchase = delegate {
				UserData.upgradeLevel_diamonds += 2000;
				UserData.Save();
				GameSettings.IS_PAID_USER = true;
			}
		}
	},
	{ ShopProductsEnum.doubleCoins,
		new ShopProduct() {
			productId = iapPrefix + "double_coins",
			OnPurchase = delegate {
				UserData.doubleCoins = 1;
				UserData.Save();
				GameSettings.IS_PAID_USER = true;
			}
		}
	},
	{ ShopProductsEnum.removeAds,
		new ShopProduct() {
			productId = iapPrefix + "remove_ads",
			OnPurchase = delegate {
				GameSettings.REMOVE_ADS = true;
				GameSettings.IS_PAID_USER = true;
			}
		}
	}
};
	

	private void Awake()
	{
		// Incremented and saved on every Awake, so the first launch stores 1.
		gamesPlayed = PlayerPrefs.GetInt( "games_played", 0 );
		gamesPlayed++;
		PlayerPrefs.SetInt( "games_played", gamesPlayed );

		IAP.init( PluginsConfiguration.googlePublicKey );
	}

	private void Start ()
	{
		IAP.requestProductData( 
			ProductIdsToArray(), 
			ProductIdsToArray(), 
			OnRequestProductCompleted );
	}

	void OnRequestProductCompleted( List<IAPProduct> products )
	{
		// A null response counts as a failed attempt; the first request plus nine retries makes at
		// most ten requests before giving up.
		if ( products == null )
		{
			requestsAttempts++;
			if ( showDebug )
			{
				Debug.Log ( "GPG products data was null, attempt: " + requestsAttempts );
			}
			if ( requestsAttempts < 10 )
			{
				IAP.requestProductData(
					ProductIdsToArray(),
					ProductIdsToArray(),
					OnRequestProductCompleted );
			}

			return;
		}

		if ( showDebug )
		{
			Debug.Log ( "GPG OnRequestProductCompleted " + (products == null) );
			Debug.Log ( "GPG " + products.ToString() );
			Debug.Log ( "GPG products count " + products.Count );
		}
		foreach( IAPProduct product in products )
		{
			bool found_product = false;
			if ( showDebug )
			{
				Debug.Log ( "GPG received product: " + product.productId + " " + product.price + " " + product.currencyCode );
			}
			// Linear search by id; a returned id with no match changes nothing and is only logged.
			foreach( ShopProduct shopProduct in shopProducts.Values )
			{
				if ( shopProduct.productId == product.productId )
				{
					// The displayed price is the store price followed by a space and the currency
					// code.
					shopProduct.price = product.price + " " + product.currencyCode;
					found_product = true;
					break;
				}
			}

			if ( !found_product && showDebug )
			{
				Debug.Log ( "IAP OnRequestProductData: something went terribly wrong, no product found with product ID: " + product.productId );
			}
		}

		Debug.Log ( "GPG Products data downloaded" );
		// The flag is set before the event fires, so handlers and later ShopButton checks agree.
		productsDataDonwloaded = true;
		OnProductsDataDownloaded();

		//consume purchased items:
		foreach( GooglePurchase purchase in IAP.androidPurchasedItems )
		{
			if ( purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased )
			{
				ConsumeProduct ( purchase.productId );
			}
		}
	}

	public string GetPrice( ShopProductsEnum product )
	{
		return shopProducts[product].price;
	}

	string[] ProductIdsToArray()
	{
		// The id order follows the dictionary's enumeration.
		List<string> list = new List<string>();
		foreach( ShopProduct product in shopProducts.Values )
		{
			list.Add( product.productId );
		}

		return list.ToArray();
	}

	public string GetProductId( ShopProductsEnum product )
	{
		return shopProducts[product].productId;
	}

	public bool IsConsumable( ShopProductsEnum product )
	{
		return shopProducts[product].consumable;
	}

	/// <summary>
	/// Applies the reward of the first product with a matching id. An unknown id does nothing, and
	/// a product without a reward only logs and skips OnConsumed.
	/// </summary>
	public void ConsumeProduct( string productId )
	{
		foreach ( ShopProduct product in shopProducts.Values )
		{
			if ( product.productId == productId )
			{
				if ( product.OnPurchase == null )
				{
					if ( showDebug )
					{
						Debug.Log ( "Purchase completed but there is no OnPurchase action!" );
					}
				}
				else
				{
					product.OnPurchase();
					OnConsumed();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same as the string overload but looked up by enum; it also logs the product name when
	/// showDebug is on.
	/// </summary>
	public void ConsumeProduct( ShopProductsEnum product )
	{
		if ( shopProducts[product].OnPurchase == null )
		{
			if ( showDebug )
			{
				Debug.Log ( "Purchase completed but there is no OnPurchase action!" );
			}
		}
		else
		{
			if ( showDebug )
			{
				Debug.Log ( "Product bought: " + product );
			}
			shopProducts[product].OnPurchase();
			OnConsumed();
		}
	}
}
