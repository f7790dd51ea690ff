using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using WarWings.Context;
using WarWings.Helpers;

namespace WarWings.Purchasing
{
	/// <summary>
	/// The purchase log is stored on disk as a serialized list of these entries.
	/// </summary>
	[Serializable]
	public class TransactionLogItem
	{
		public string ExternalId { get; set; }
		
		public string VendorReceipt { get; set; }
		
		public string VendorToken { get; set; }
		
		public int ShopItemId { get; set; }
		
		public Guid TranId { get; set; }
		
		public TransactionLogItem()
		{
			// Each entry gets its own Guid, so one entry can be removed even when several share a
			// receipt.
			TranId = Guid.NewGuid();
		}
	}
	
	public class Purchaser : IStoreListener
	{
		public static string kProductIDConsumable = "consumable";
		public static string kProductIDNonConsumable = "nonconsumable";
		public static string kProductIDSubscription = "subscription";
		public static string transactionLogFileName = "transactions.dat";
		private List<ShopItem> _shopItems = new List<ShopItem>();


		private static IStoreController m_StoreController; // The Unity Purchasing system.
		
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		
		private Action initializationCallback;

		private Action<bool, string, BuyResponse> purchaseCallback;


		public List<StoreShopItem> StoreShopItems = new List<StoreShopItem>();


		public bool IsLocked;


		
		
		
		
		#region Transaction logic
		
		/// <summary>
		/// The file always holds the full list: load, append, then rewrite the whole file.
		/// </summary>
		private void SaveTransaction(string externalId, string vendorReceipt, int shopItemId, string vendorToken)
		{
			List<TransactionLogItem> storedTransactions = this.LoadTransactions();
			
			TransactionLogItem logItem = new TransactionLogItem
			                             {
				                             ExternalId = externalId, VendorReceipt = vendorReceipt,
				                             ShopItemId = shopItemId, VendorToken = vendorToken
			                             };

			storedTransactions.Add(logItem);
			
			
			if (File.Exists(Application.persistentDataPath + "/" + transactionLogFileName))
			{
				File.Delete(Application.persistentDataPath + "/" + transactionLogFileName);
			}

			File.WriteAllBytes(Application.persistentDataPath + "/" + transactionLogFileName,
				SerializationHelper.Serialize(storedTransactions));
		}

		private void SaveLog(List<TransactionLogItem> log)
		{
			if (File.Exists(Application.persistentDataPath + "/" + transactionLogFileName))
			{
				File.Delete(Application.persistentDataPath + "/" + transactionLogFileName);
			}

			File.WriteAllBytes(Application.persistentDataPath + "/" + transactionLogFileName,
				SerializationHelper.Serialize(log));
		}
		
		/// <summary>
		/// A missing file yields an empty list.
		/// </summary>
		private List<TransactionLogItem> LoadTransactions()
		{
			List<TransactionLogItem> storedTransactions = new List<TransactionLogItem>();
			
			if (File.Exists(Application.persistentDataPath + "/" + transactionLogFileName))
			{
					storedTransactions = SerializationHelper.Deserialize<List<TransactionLogItem>>(File.ReadAllBytes(Application.persistentDataPath + "/" + transactionLogFileName));
			}

			return storedTransactions;
		}
		
		
		private void DeletefromTransactionLog(string vendorReceipt)
		{
			List<TransactionLogItem> storedTransactions = this.LoadTransactions();
			
			// This removes every entry with this receipt, not just the first.
			storedTransactions.RemoveAll(l => l.VendorReceipt == vendorReceipt);
			
			SaveLog(storedTransactions);
		}
		
		private void DeletefromTransactionLog(Guid tranId)
		{
			List<TransactionLogItem> storedTransactions = this.LoadTransactions();
			
			storedTransactions.RemoveAll(l => l.TranId == tranId);
			
			SaveLog(storedTransactions);
		}
		#endregion
		
		#region Buy items
		
		/// <summary>
		/// Покупка предмета для донат валюты
		/// </summary>
		/// <param name="shopItemId"></param>
		public void Buy(int shopItemId, Action<bool, string, BuyResponse> purchaseCallback)
		{
			// Only one purchase flow runs at a time. The lock is cleared by the callbacks that end
			// a flow.
			if (this.IsLocked)
			{
				MyLogger.LogError("IAP is locked");
				
				return;
			}

			this.IsLocked = true;

			this.purchaseCallback = purchaseCallback;
			
			StoreShopItem shopItem = StoreShopItems.FirstOrDefault(i => i.Id == shopItemId);
			
			if (shopItem == null)
			{
				MyLogger.LogError("IAP error: shopItem with ID = " + shopItemId + "was not found");
				this.IsLocked = false;
				return;
			}

			
			// Real-money items go through the store, and the result arrives in ProcessPurchase or
			// OnPurchaseFailed. Other items go straight to the server with an empty token and
			// receipt.
			if (shopItem.Currency == Currency.Real)
			{	
				this.BuyProductID(shopItem.ExternalId);
				
				return;
			}
			else //просто игровую валюту за донат
			{
				CallServerBuy(shopItem.Id, string.Empty, "");
				return;
			}
		}
		
		/// <summary>
		/// Покупка за реальные деньги
		/// </summary>
		/// <param name="productId"></param>
		private void BuyProductID(string productId)
		{
			// If Purchasing has been initialized ...

			if (this.IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing

				// system's products collection.

				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold by
				// notifying Store of the pending purchase. The purchasing system processes this request and will call
				// ProcessPurchase or OnPurchaseFailed afterwards.
				if (product != null && product.availableToPurchase)
				{
					MyLogger.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...

				else
				{
					// ... report the unavailability of Store purchases due to insufficient funds, device settings

					// or no products available for purchase. 

					MyLogger.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					
					this.IsLocked = false;
				}
			}

			// Otherwise ...

			else
			{
				// ... report the product look-up failure situation
				MyLogger.LogError("BuyProductID FAIL. Not initialized.");
				this.IsLocked = false;
			}
		}

		
		/// <summary>
		/// Покупка 
		/// </summary>
		/// <param name="shopItemId"></param>
		/// <param name="vendorToken"></param>
		/// <param name="vendorReceipt"></param>
		private void CallServerBuy(int shopItemId, string vendorToken, string vendorReceipt = "")
		{
			// The quantity is always 1.
			GameContext.Instance.ConnectionManager.net.Storage.Buy(shopItemId, this.buyCallback, vendorToken, 1, vendorReceipt);
		}
		
		/// <summary>
		/// Обработка ответа сервера на покупку
		/// </summary>
		/// <param name="response"></param>
		private void buyCallback(MsOperationResponse response)
		{
			BuyResponse br = response as BuyResponse;
			// Kept before ConfirmPurchase clears it, so the caller still learns the result.
			var callback = this.purchaseCallback;
			
			if (!response.Success)
			{
				MyLogger.LogError("Buy unsuccessfull: " + response.Message);
			}
			
			// Only a server receipt naming an external id means a store purchase to confirm.
			// Purchases in in-game currency skip this.
			if (br.Receipt != null && !string.IsNullOrEmpty(br.Receipt.PayedForExternalId))
			{
				this.ConfirmPurchase(br.Receipt.PayedForExternalId, br.VendorReceipt);
			}

			if (callback != null)
				callback.Invoke(br.Success, br.Message, br);
			
			this.IsLocked = false;
		}

		#endregion
		
		
		#region Initialisation

		/// <summary>
		/// Initialize for mobile stores
		/// </summary>
		public void InitializePurchasing(List<ShopItem> shopItems, Action callback)
		{
			// Every call clears the lock, even when the store is already initialized.
			this.IsLocked = false;
			
			// When already initialized the callback runs at once, and the shopItems passed in are
			// not used.
			if (IsInitialized())
			{
				callback();
				
				return;
			}

			this._shopItems = shopItems;
			
			this.initializationCallback = callback;
			
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()); //mobile platforms

			// Only real-money items are registered with the store, all as consumables.
			foreach (ShopItem shopItem in shopItems.Where(s => s.Currency == Currency.Real)) //Add products only for items purchased for real money
			{
				if (string.IsNullOrEmpty(shopItem.ExternalId))
				{
					MyLogger.LogError(string.Format("ExternalId is missing for shopItem {0}", shopItem.Id));
				}
				
				builder.AddProduct(shopItem.ExternalId, ProductType.Consumable);
			}

			UnityPurchasing.Initialize(this, builder);
		}

		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		/// <summary>
		/// StoreShopItems is built here: real-money items from store metadata, the rest from the
		/// server price.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			MyLogger.Log("OnInitialized: PASS");

			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;

			foreach (ShopItem item in this._shopItems)
			{
				//for products purchased for real money
				if (item.Currency == Currency.Real)
				{
					Product storeProduct = controller.products.WithID(item.ExternalId);
					
					// Items unknown to the store are left out of StoreShopItems, so Buy cannot
					// find them.
					if (storeProduct == null)
					{
						MyLogger.LogError(string.Format("Product {0} was not found in store", item.ExternalId));
					}
					else
					{
						StoreShopItem shopItem = new StoreShopItem(item, storeProduct.metadata.localizedTitle, storeProduct.metadata.localizedPriceString, storeProduct.metadata.isoCurrencyCode, (float)storeProduct.metadata.localizedPrice);
						
						//check 0 after comma on Russian store
						string[] strings = shopItem.PriceString.Split(',', '.');
						if (strings.Length == 2 && strings[1] == "00")
						{
							shopItem.PriceString = strings[0] + " " + storeProduct.metadata.isoCurrencyCode;
						}
	
						this.StoreShopItems.Add(shopItem);
					}
				}
				//for virtual currency purchases
				else
				{
					StoreShopItem shopItem = new StoreShopItem(item, string.Empty, item.Price.ToString(), string.Empty, item.Price);
					
					this.StoreShopItems.Add(shopItem);
				}
			}

			

			if (this.initializationCallback != null)
			{
				initializationCallback();
			}
			
			// Cleared so the callback runs only once.
			this.initializationCallback = null;


		}
		
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			MyLogger.LogError("OnInitializeFailed InitializationFailureReason:" + error);

			// Call stored external callback
			if (this.initializationCallback != null)
			{
				// The callback also runs on failure, so the caller goes on without store products.
				this.initializationCallback();
			}

			this.initializationCallback = null;
		}


		#endregion

		/// <summary>
		/// Confirm PendingPurchase
		/// </summary>
		/// <param name="externalId"></param>
		/// <param name="vendorReceipt"></param>
		private void ConfirmPurchase(string externalId, string vendorReceipt)
		{
			Product currentlyPurchasingProduct = m_StoreController.products.WithID(externalId);
			
			if (currentlyPurchasingProduct == null)
			{
				MyLogger.Log("IAP error: currentlyPurchasingProduct is empty");
			
				return;
			}
			
			// Confirming releases the store's pending purchase. This runs only after the server
			// reported the paid external id.
			m_StoreController.ConfirmPendingPurchase(currentlyPurchasingProduct);
			
			StoreShopItem storeShopItem = StoreShopItems.FirstOrDefault(s => s.ExternalId == externalId);
			
			MS.Data.Entity.Stats.Stat e =
				 Stat.GetBankPurchaseCompleteEvent(GameContext.Instance.Player, externalId, storeShopItem.Price,
				                                  storeShopItem.IsoCurrencyCode, vendorReceipt);
		
			GameContext.Instance.SendAnalyticsEvent(e);

			this.purchaseCallback = null;

			this.IsLocked = false;
		}
		
		
		
		

		// Called once a purchase has been made. This function is passed the purchase event args. It will validate the receipt and pass it to the server.
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{	
			string vendorToken = "";
			
			bool isCorrectPurchase = false;
			
			// Pending leaves the purchase unfinished in the store, which delivers it again later.
			if (this.StoreShopItems == null || this.StoreShopItems.Count == 0)
			{
				string mes = "IAP was not initialized correctly, can not process storage buy";
				
				MyLogger.LogError(mes);
				
				if (this.purchaseCallback != null)
				{
					this.purchaseCallback.Invoke(false, mes, null);
				}

				this.IsLocked = false;
				
				return PurchaseProcessingResult.Pending;
			}
			
			
			string receipt = "";

            // Validation checks the receipt signature against the tangle data and this app's
            // bundle id. An invalid receipt throws and ends in the catch below.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            try {
            	 receipt = args.purchasedProduct.receipt;
            	
                IPurchaseReceipt[] results = validator.Validate(args.purchasedProduct.receipt);

                foreach (IPurchaseReceipt productReceipt in results) 
                {                 
                    // The Google Play store sends GooglePlayReceipt
                    if (productReceipt is GooglePlayReceipt)
                    {
                        vendorToken = (productReceipt as GooglePlayReceipt).purchaseToken;

                        StoreShopItem item = StoreShopItems.FirstOrDefault(s => s.ExternalId == productReceipt.productID);

                        if (item == null)
                        {
                        	MyLogger.LogError("SaveTransactionError: item with ID = " + productReceipt.productID + "not found");
                        	
                        }
                        else
                        {
	                        isCorrectPurchase = true;
	                        
	                        // The store transaction id is sent as the vendor receipt.
	                        CallServerBuy(item.Id, vendorToken, args.purchasedProduct.transactionID);
                        }
                    }
                }
                
                if (!isCorrectPurchase)
                {
                	string mes = "Receipt validation error, product " + args.purchasedProduct.definition.id + " was not found in receipts";
                	
                	MyLogger.LogError(mes);
                	
                	if (this.purchaseCallback != null)
                	{
                		this.purchaseCallback(false, mes, null);
                	}

                	this.IsLocked = false;
                	
                	return PurchaseProcessingResult.Pending;
                }
                
                // The purchase stays pending until the server names it paid and ConfirmPurchase
                // finishes it; until then the store delivers it again.
                return PurchaseProcessingResult.Pending;
            } catch (Exception e) {
                MyLogger.LogError("IAP error: bad receipt for receipt " + receipt + ":" + e);

                isCorrectPurchase = false;
                
                if (this.purchaseCallback != null)
                {
                	this.purchaseCallback(false, e.ToString(), null);
                }
                
                this.IsLocked = false;
                
                return PurchaseProcessingResult.Pending;
            }
		}

		/// <summary>
		/// Products purchasing failed
		/// </summary>
		/// <param name="product"></param>
		/// <param name="failureReason"></param>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// The failure is reported to analytics before the caller is told.
			GameContext.Instance.SendAnalyticsEvent(Stat.GetBankPurchaseFailedEvent(GameContext.Instance.Player, product.definition.id, failureReason.ToString()));
			
			string err = string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason);
			
			if (this.purchaseCallback != null)
			{
				this.purchaseCallback(false, err, null);
			}
			
			MyLogger.LogError(err);
			
			this.purchaseCallback = null;
			
			this.IsLocked = false;
		}
	}
}
