using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

//인앱결제 
public class PaymentManager : MonoSingleton<PaymentManager>, IStoreListener
{
	#region member veriable

	// Unity IAP objects 
	private static IStoreController storeController;

	private static IExtensionProvider extensionProvider;
	#endregion




	//결과값 보내줄 액션
	public static Action<bool, string, float> OnPurchasedComplete = (a, b, c) => { };

	public static Dictionary<string, string> priceList = new Dictionary<string, string>();

	#region Main Method

	private void Awake()
	{
		DontDestroyOnLoad(this.gameObject);


	}







	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return storeController != null && extensionProvider != null;
	}
	#endregion



	public void InitializePurchasing()
	{
		if (Application.isEditor)
		{
			return;
		}

		if (IsInitialized())
		{
			return;
		}

		//표준으로 된 모듈 가져오기
		var module = StandardPurchasingModule.Instance();

		//로컬라이징 데이터가져오기
		var localData = TableManager.Instance.GetData().inapp_list;

		ConfigurationBuilder builder = null;

		builder = ConfigurationBuilder.Instance(module);

		for (int i = 0; i < localData.Count; i++)
		{
			bool isConsumable = localData[i].consumable;
			if (Application.platform == RuntimePlatform.Android)
			{
				if (isConsumable)
				{
					builder.AddProduct(localData[i].aos_code, ProductType.Consumable, 
						new IDs { { localData[i].aos_code, GooglePlay.Name } 
					});
				}
				else
				{
					builder.AddProduct(localData[i].aos_code, ProductType.NonConsumable, 
						new IDs { { localData[i].aos_code, GooglePlay.Name } }
					);
				}
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (isConsumable)
				{
					builder.AddProduct(localData[i].ios_code, ProductType.Consumable, 
						new IDs { { localData[i].ios_code, AppleAppStore.Name } }
					);
				}
				else
				{
					builder.AddProduct(localData[i].ios_code, ProductType.NonConsumable, 
						new IDs { { localData[i].ios_code, AppleAppStore.Name } }
					);
				}
			}
		}
		priceList.Clear();

		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// 인앱 상품 구입 제안
	/// </summary>
	/// <param name="productId"></param>
	public void BuyProductID(string productId)
	{
		if (Application.isEditor)
		{
			return;
		}

		try
		{
			if (IsInitialized())
			{
				// Look up the product for the productId.
				var product = storeController.products.WithID(productId);
				if (product != null && product.availableToPurchase)
				{
					NJUtil.SendGameEvent(GameEventType.InAppPurchased_Start, null, productId);
					storeController.InitiatePurchase(product);
				}
				else
				{
				}
			}
			else
			{
			}
		}
		catch (Exception)
		{
		}
	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	////참고: 구글 플레이스토어는 알아서 보내주고 / 애플은 따로 보내줌
	public void RestorePurchase(Action<bool> callBack)
	{
		if (IsInitialized() == false)
		{
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			var apple = extensionProvider.GetExtension<IAppleExtensions>();

			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				if (callBack != null)
				{
					callBack(result);
				}
			});
		}
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
		}
	}

	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController sc, IExtensionProvider ep)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		storeController = sc;
		extensionProvider = ep;


		for (int i = 0; i < sc.products.all.Length; i++)
		{
			Product product = sc.products.all[i];
			if (!priceList.ContainsKey(product.definition.id))
			{
				var price = string.Format("{0} {1}", product.metadata.isoCurrencyCode, product.metadata.localizedPrice);
				priceList.Add(product.definition.id, price);
			}
		}
	}

	public bool IsCorrectInAppSetting(string productID)
	{
		return priceList.ContainsKey(productID);
	}

	//주어진 idx에 해당하는 가격 리턴
	public string GetPriceString(int tableIndex)
	{
		string price = string.Empty;
		string iapID = string.Empty;
		var inAPP_List = TableManager.Instance.GetData().inapp_list;

		var tableData = inAPP_List.Find(item => item.idx == tableIndex);

		if (tableData != null)
		{
			iapID = NJUtil.GetINAPPCode(tableData);
			if (priceList.ContainsKey(iapID))
			{
				price = priceList[iapID];
			}
			else
			{
				price = string.Format("{0}", tableData.price);
			}

		}
		return price;
	}

	public void OnInitializeFailed(InitializationFailureReason reason)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		var localData = TableManager.Instance.GetData().inapp_list;

		TableContext_Data.InAPP_Node purchasedItem = null;

		var productID = args.purchasedProduct.definition.id;

		string iapCode = string.Empty;

		for (int i = 0; i < localData.Count; i++)
		{
			if (productID == NJUtil.GetINAPPCode(localData[i]))
			{
				iapCode = NJUtil.GetINAPPCode(localData[i]);
				purchasedItem = localData[i];
				break;
			}
		}

		if (purchasedItem != null)
		{
			switch (purchasedItem.inapp_type)
			{
				case TableContext_Data.InAPP_Node.INAPP_Type.NO_ADS:
					DataManager.GetData.commonInfo.PurchasedNoADS();
					break;
				case TableContext_Data.InAPP_Node.INAPP_Type.ADD_CHAR:
					{
						var charData = TableManager.Instance.GetData().character_list.Find(item => item.idx == purchasedItem.inapp_value);
						if (charData != null)
						{
							DataManager.GetData.characterInfo.PurchasedCharacter(charData);
						}
						else
						{
						}
					}
					break;
				case TableContext_Data.InAPP_Node.INAPP_Type.ADD_COIN:
					DataManager.GetData.commonInfo.UpdateCoin(purchasedItem.inapp_value);
					break;
			}
		}
		else
		{
		}



		if (OnPurchasedComplete != null)
		{
			var _productID = args.purchasedProduct.definition.id;

			var _price = (float)args.purchasedProduct.metadata.localizedPrice;

			NJUtil.SendGameEvent(GameEventType.InAppPurchased_Success, null, _productID, _price);

			OnPurchasedComplete(true, _productID, _price);
		}

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		var productID = product.definition.storeSpecificId;

		NJUtil.SendGameEvent(GameEventType.InAppPurchased_Fail, null, productID, failureReason.ToString());

		if (OnPurchasedComplete != null)
		{
			OnPurchasedComplete(false, productID, 0f);
		}
	}
}
