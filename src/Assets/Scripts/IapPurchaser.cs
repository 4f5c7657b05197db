/*
 * Sets up Unity IAP with one product per enum value, keeps the resulting controller in static
 * fields, starts purchases by enum name and applies the reward when the store reports a purchase.
 * Start registers the instance with Main and tries to initialize; Update retries while the bank
 * tab is open, until OnInitialized fills the static controller. ProcessPurchase matches the
 * product id against the enum names, grants gold, upgrades or a castle skin, appends the id to a
 * saved comma-separated list, writes the save and reports the transaction complete.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts
{
	public class IapPurchaser : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Each name is also the product id: InitializePurchasing registers every value by its
		/// ToString, and BuyProductId and ProcessPurchase compare against the same text. Renaming a
		/// value therefore changes the store ids, and a new value is registered automatically but
		/// grants nothing unless ProcessPurchase gets a matching branch.
		/// </summary>
		public enum IapPurchaseType
		{
			gold1,
			gold2,
			gold5,
			gold10,
			gold25,
			gold50,
			gold100,
			spellbook2,
			castleskin_inferno10,
			castleskin_necropolis10,
			castleskin_inferno2,
			castleskin_necropolis2,
			castleskin_twilight2
		};

		/// <summary>
		/// Store-specific ids are this prefix followed by the enum name; App Store non-consumables
		/// insert the segment below between them.
		/// </summary>
		private const string IapPurchasePrefixGooglePlay = "com.galnolia.wizardswipe.iap.";
		private const string IapPurchasePrefixAppStore = "com.galnolia.wizardswipe.iap.";
		private const string IapPurchaseAddPrefixAppStoreNonConsumable = "nc.";
		/// <summary>
		/// Static, so the controller outlives this component; InitializeStore checks it to avoid
		/// starting a second initialization once one has succeeded.
		/// </summary>
		public static IStoreController StoreController;
		public static IExtensionProvider StoreExtensionProvider;
		public const string TEST_PURCHASE_NAME = "test_02";
		public const string TEST_PURCHASE_ID = "test_02";
		private static Action<bool> bl;

		// Use this for initialization
		private void Start()
		{
			// Registers this instance with Main before trying to initialize, so other code can
			// reach it even if the store never comes up.
			Main.MainIapPurchaser = this;
			InitializeStore();
		}

		private void InitializeStore()
		{
			// Skipped when offline; the Update loop retries later.
			if (Main.InternetConnectionExists() && StoreController == null)
				InitializePurchasing();
		}

		// Update is called once per frame
		private void Update()
		{
			// Retries every frame while the bank tab is shown, until OnInitialized sets
			// StoreController.
			if (Main.GameState == Main.GameStates.MainMenu)
				if (Main.MainMenuTab == Main.MainMenuTabs.Bank)
					InitializeStore();
		}

		public void InitializePurchasing()
		{
			if (!IsInitialized())
			{
				var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

				// Splitting on '_' isolates the category: "castleskin_inferno2" gives
				// "castleskin", while "gold1" has no underscore and stays whole.
				foreach (IapPurchaseType val in Enum.GetValues(typeof (IapPurchaseType)))
				{
					var valText = val.ToString();
					var valTextParts = valText.Split('_');

					// Only castle skins on iPhone become NonConsumable, with App Store id prefix +
					// "nc." + name, e.g. for castleskin_inferno2. Every other case, including
					// castle skins on other platforms, is Consumable, with the same prefixed id
					// for both stores.
					if (valTextParts[0] == "castleskin" && Application.platform == RuntimePlatform.IPhonePlayer)
						builder.AddProduct(valText, ProductType.NonConsumable,
							new IDs {
								{ IapPurchasePrefixGooglePlay + valText, GooglePlay.Name },
								{ IapPurchasePrefixAppStore + IapPurchaseAddPrefixAppStoreNonConsumable + valText, AppleAppStore.Name }
							});
					else
						builder.AddProduct(valText, ProductType.Consumable,
							new IDs {
								{ IapPurchasePrefixGooglePlay + valText, GooglePlay.Name },
								{ IapPurchasePrefixGooglePlay + valText, AppleAppStore.Name }
							});
				}

				// Initialization is asynchronous; the outcome arrives in OnInitialized or
				// OnInitializeFailed.
				UnityPurchasing.Initialize(this, builder);
			}
		}

		/// <summary>
		/// Both fields are assigned together in OnInitialized, so either both are set or neither
		/// is.
		/// </summary>
		public static bool IsInitialized()
		{
			return StoreController != null && StoreExtensionProvider != null;
		}

		/// <summary>
		/// Looks the product up by its generic id, the enum name. The call does nothing when the
		/// store is not initialized, the id is unknown or the product is unavailable, and any
		/// exception is swallowed. The result comes back later through ProcessPurchase or
		/// OnPurchaseFailed.
		/// </summary>
		public void BuyProductId(IapPurchaseType iapPurchaseType)
		{
			var productId = iapPurchaseType.ToString();
			DebugLogger.Log(productId);

			try
			{
				if (IsInitialized())
				{
					var product = StoreController.products.WithID(productId);

					if (product != null && product.availableToPurchase)
						StoreController.InitiatePurchase(product);
				}
			}
			catch (Exception)
			{
			}
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			StoreController = controller;
			StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			DebugLogger.LogError("InApp store initialize failed: " + error);
		}

		/// <summary>
		/// Every branch ends with Save.WriteOnDisk so the reward and the purchase record are saved
		/// before Complete is returned.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			try
			{
				if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold1.ToString(), StringComparison.Ordinal))
				{
					// Reward is the sum of the two array entries; e.g. entries 100 and 20 give 120
					// gold, which is shown as a separated number in a notification wrapped at 23
					// and then added to the balance.
					var rewardGold = Bank.RewardGold1[0] + Bank.RewardGold1[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(rewardGold)), 23), "bank_iapgold1");
					Main.ChangeGold(rewardGold, false);
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold2.ToString(), StringComparison.Ordinal))
				{
					var rewardGold = Bank.RewardGold2[0] + Bank.RewardGold2[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(rewardGold)), 23), "bank_iapgold2");
					Main.ChangeGold(rewardGold, false);
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold5.ToString(), StringComparison.Ordinal))
				{
					var rewardGold = Bank.RewardGold5[0] + Bank.RewardGold5[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(rewardGold)), 23), "bank_iapgold5");
					Main.ChangeGold(rewardGold, false);
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold10.ToString(), StringComparison.Ordinal))
				{
					var rewardGold = Bank.RewardGold10[0] + Bank.RewardGold10[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(rewardGold)), 23), "bank_iapgold10");
					Main.ChangeGold(rewardGold, false);
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold25.ToString(), StringComparison.Ordinal))
				{
					var rewardGold = Bank.RewardGold25[0] + Bank.RewardGold25[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(rewardGold)), 23), "bank_iapgold25");
					Main.ChangeGold(rewardGold, false);
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold50.ToString(), StringComparison.Ordinal))
				{
					var rewardGold = Bank.RewardGold50[0] + Bank.RewardGold50[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(rewardGold)), 23), "bank_iapgold50");
					Main.ChangeGold(rewardGold, false);
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold100.ToString(), StringComparison.Ordinal))
				{
					var rewardGold = Bank.RewardGold100[0] + Bank.RewardGold100[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(rewardGold)), 23), "bank_iapgold100");
					Main.ChangeGold(rewardGold, false);
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.spellbook2.ToString(), StringComparison.Ordinal))
				{
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_item_purchased").Replace("[0]", Localization.GetLocalizedText("#special_offer_spellbook_name")), 23), "bank_spellbook_1");
					// Each charge upgrade rises by 1 and magic damage by 2, each only if that
					// upgrade is not already at its maximum.
					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Frostblast_charges))
						Save.UpgradeProgress[(int) Upgrades.UpgradeType.Frostblast_charges]++;
					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Windflaw_charges))
						Save.UpgradeProgress[(int) Upgrades.UpgradeType.Windflaw_charges]++;
					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Acidcloud_charges))
						Save.UpgradeProgress[(int) Upgrades.UpgradeType.Acidcloud_charges]++;
					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Thunderstorm_charges))
						Save.UpgradeProgress[(int) Upgrades.UpgradeType.Thunderstorm_charges]++;
					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Magic_damage))
						Save.UpgradeProgress[(int) Upgrades.UpgradeType.Magic_damage] += 2;
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					// Marks the offer as bought and cancels it, then closes and reopens the bank
					// tab.
					Save.SpellbookOfferState = Save.IapSpecialOffersStates.Purchased;
					Main.CancelBankSpecialOffer();
					Main.CloseMainMenu();
					Main.OpenMainMenu(Main.MainMenuTabs.Bank, false, true);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.castleskin_inferno2.ToString(), StringComparison.Ordinal) ||
				         string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.castleskin_inferno10.ToString(), StringComparison.Ordinal))
				{
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_item_purchased").Replace("[0]", Localization.GetLocalizedText("#castle_skin_name_inferno")), 23), "iap_castle_icon");
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					GameAnalytics.UnlockCastleSkin(Castle.CastleSkins.Inferno.ToString(), Save.UnlockedLevels);
					Save.CastleSkinsUnlocks[(int) Castle.CastleSkins.Inferno] = 1;
					// The skin tree, and the skin window if it exists, are refreshed only while in
					// the main menu.
					if (Main.GameState == Main.GameStates.MainMenu)
					{
						Main.RefreshCastleSkinsTree();
						if (Main.GuiCastleSkinWindow != null)
							Main.RefreshCastleSkinWindow();
					}
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.castleskin_necropolis2.ToString(), StringComparison.Ordinal) ||
				         string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.castleskin_necropolis10.ToString(), StringComparison.Ordinal))
				{
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_item_purchased").Replace("[0]", Localization.GetLocalizedText("#castle_skin_name_necropolis")), 23), "iap_castle_icon");
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					GameAnalytics.UnlockCastleSkin(Castle.CastleSkins.Necropolis.ToString(), Save.UnlockedLevels);
					Save.CastleSkinsUnlocks[(int) Castle.CastleSkins.Necropolis] = 1;
					if (Main.GameState == Main.GameStates.MainMenu)
					{
						Main.RefreshCastleSkinsTree();
						if (Main.GuiCastleSkinWindow != null)
							Main.RefreshCastleSkinWindow();
					}
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.castleskin_twilight2.ToString(), StringComparison.Ordinal))
				{
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_item_purchased").Replace("[0]", Localization.GetLocalizedText("#castle_skin_name_twilight")), 23), "iap_castle_icon");
					AddIapToPurchasedList(args.purchasedProduct.definition.id);
					GameAnalytics.UnlockCastleSkin(Castle.CastleSkins.Twilight.ToString(), Save.UnlockedLevels);
					Save.CastleSkinsUnlocks[(int) Castle.CastleSkins.Twilight] = 1;
					if (Main.GameState == Main.GameStates.MainMenu)
					{
						Main.RefreshCastleSkinsTree();
						if (Main.GuiCastleSkinWindow != null)
							Main.RefreshCastleSkinWindow();
					}
					Save.WriteOnDisk();
				}
				else
					DebugLogger.Log("Purchased unrecognized product: " + args.purchasedProduct.definition.id);
			}
			catch (Exception exception)
			{
				DebugLogger.Log("Purchase error: " + exception);
				// Rethrows after logging, so Complete is not returned and the exception propagates
				// to the caller.
				throw;
			}

			// Complete tells Unity IAP the transaction is finished and needs no further delivery.
			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Appends without a leading comma: "" then gold1 gives "gold1", then gold5 gives
		/// "gold1,gold5". Repeat purchases append the id again.
		/// </summary>
		private void AddIapToPurchasedList(string iapPurchaseType)
		{
			if (Save.PurchasedIapsList == string.Empty)
				Save.PurchasedIapsList = iapPurchaseType;
			else
				Save.PurchasedIapsList += ("," + iapPurchaseType);
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// Logs the store-specific id rather than the generic enum name.
			DebugLogger.Log("Purchese failed " + product.definition.storeSpecificId + ". Reason: " + failureReason);
		}

		/// <summary>
		/// Only Apple platforms are handled. The callback merely logs the result, and restored
		/// purchases are delivered through ProcessPurchase like new ones.
		/// </summary>
		public void RestorePurchases()
		{
			if (!IsInitialized())
			{
				DebugLogger.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				DebugLogger.Log("RestorePurchases started ...");

				var apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions(result => DebugLogger.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore."));
			}
			else
				DebugLogger.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
}
