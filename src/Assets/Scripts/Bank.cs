/*
 * Builds the in-game bank screen and runs its sharing rewards. GenerateBank sorts the offers into
 * four segment lists by save state and platform. It then instantiates one prefab per entry, stacks
 * them downward with a running vertical shift, and finally limits how far the screen can scroll.
 * The enum names double as game object names and sprite names, which is how HighlightBestIap and
 * HighlightBestElement find an entry and SetBankHighlighting scrolls to it. The Facebook and
 * Twitter coroutines grant the share reward, set the save flag that moves the entry into the
 * free-share segment, open the share page and reopen the bank tab.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Assets.Scripts
{
	public class Bank : MonoBehaviour
	{
		/// <summary>
		/// Each member's name is used through ToString as the child object name, and lowercased
		/// with a "bank_" prefix as the icon sprite name (e.g. "bank_iapgold100"), so renaming a
		/// member changes what those lookups find.
		/// </summary>
		public enum BankElement
		{
			None = 0,
			ShareFacebook = 10,
			ShareFreeFacebook = 11,
			ShareTwitter = 20,
			ShareFreeTwitter = 21,
			IapGold1 = 30,
			IapGold2 = 40,
			IapGold5 = 50,
			IapGold10 = 60,
			IapGold25 = 70,
			IapGold50 = 80,
			IapGold100 = 90,
			RestorePurchases = 100,
			IapSpellbook2 = 110,
		}

		private const string NameBankSegments = "Segments";
		/// <summary>
		/// The loops walk segment indices 0 to MaxSegments-1 in order, so these numbers set the
		/// top-to-bottom order: shares, special offers, gold purchases, then already-used shares.
		/// </summary>
		private const int MaxSegments = 4;
		private const int ShareSegmentNumber = 0;
		private const int IapSpecialOffersNumber = 1;
		private const int IapsGoldSegmentNumber = 2;
		private const int ShareFreeSegmentNumber = 3;
		public const long SpecialOfferSpellbookNotifyBeforeEndTime = 3600000L;
		public const int SpecialOfferSpellbookMinLevel = 4;
		public const long SpecialOfferSpellbookDuration = 86400000L;
		public const long SpecialOfferSpellbookDropCooldown = 1292400000L;
		public const int SpecialOfferSpellbookUpgradeDamage = 2;
		/// <summary>
		/// Each reward array is {base gold, bonus gold}. Code that grants or compares a reward adds
		/// both parts, e.g. RewardGold10 totals 1,350,000, while the bank entry shows the two parts
		/// separately.
		/// </summary>
		public readonly static long[] RewardShareFacebook = { 5000, 0 };
		public readonly static long[] RewardShareTwitter = { 5000, 0 };
		public readonly static long[] RewardGold1 = { 100000, 0 };
		public readonly static long[] RewardGold2 = { 200000, 0 };
		public readonly static long[] RewardGold5 = { 500000, 100000 };
		public readonly static long[] RewardGold10 = { 1000000, 350000 };
		public readonly static long[] RewardGold25 = { 2500000, 1250000 };
		public readonly static long[] RewardGold50 = { 5000000, 3000000 };
		public readonly static long[] RewardGold100 = { 10000000, 7500000 };

		/// <summary>
		/// Both intervals are negative because each placed entry moves the running shift downward:
		/// every entry adds -0.16, and every non-empty segment adds a further -0.055 after its
		/// entries.
		/// </summary>
		private const float SegmentsInterval = -0.055f;
		private const float ElementsInterval = -0.16f;
		private const float HighlightingScrollingShift = -0.85f;

		private const bool ShowShareFacebook = true;
		private const bool ShowShareTwitter = true;
		private const bool ShowIapGold1 = false;
		private const bool ShowIapGold2 = true;
		private const bool ShowIapGold5 = true;
		private const bool ShowIapGold10 = true;
		private const bool ShowIapGold25 = true;
		private const bool ShowIapGold50 = false;
		private const bool ShowIapGold100 = true;
		private const bool ShowRestorePurchases = true;
		private const bool ShowIapSpellbook2 = true;

		public static void GenerateBank()
		{
			var shareAvailable = ShareAvailable();
			var iapsAvailable = IapsAvailable();
			var specialOffersAvailable = SpecialOffersAvailable();

			var restorePurchasesAvailable = RestorePurchasesAvailable();

			// Share entries go into segment 0 only while the matching save flag is 0, and into the
			// last segment once it is 1; any other flag value shows neither.
			List<BankElement>[] segments = new List<BankElement>[MaxSegments];
			for (var i = 0; i < segments.Length; i++)
			{
				segments[i] = new List<BankElement>();
				if (i == ShareSegmentNumber)
				{
					if (shareAvailable)
					{
						if (Save.SharedFacebook == 0)
						{
							segments[i].Add(BankElement.ShareFacebook);
						}
						if (Save.SharedTwitter == 0)
						{
							segments[i].Add(BankElement.ShareTwitter);
						}
					}
				}
				else if (i == IapSpecialOffersNumber)
				{
					if (specialOffersAvailable)
					{
						segments[i].Add(BankElement.IapSpellbook2);
					}
				}
				else if (i == IapsGoldSegmentNumber)
				{
					if (iapsAvailable)
					{
						segments[i].Add(BankElement.IapGold100);
						segments[i].Add(BankElement.IapGold25);
						segments[i].Add(BankElement.IapGold10);
						segments[i].Add(BankElement.IapGold5);
						segments[i].Add(BankElement.IapGold2);
						// Restore Purchases sits inside the IAP check, so it needs gold purchases
						// to be available as well as an iPhone or editor run.
						if (Application.platform == RuntimePlatform.IPhonePlayer ||
						    Main.InEditor())
						{
							if (restorePurchasesAvailable)
							{
								segments[i].Add(BankElement.RestorePurchases);
							}
						}
					}
				}
				else if (i == ShareFreeSegmentNumber)
				{
					if (shareAvailable)
					{
						if (Save.SharedFacebook == 1)
						{
							segments[i].Add(BankElement.ShareFreeFacebook);
						}
						if (Save.SharedTwitter == 1)
						{
							segments[i].Add(BankElement.ShareFreeTwitter);
						}
					}
				}
			}

			// The bank root is stored in Main.GuiBank before any entry is built, because segments
			// are parented under its Segments child and the highlight code later searches that
			// same child.
			Main.GuiBank = Instantiate(Resources.Load("GUI/Bank/GUI_Bank")) as GameObject;
			var shift = 0f;

			for (var segmentIndex = 0; segmentIndex < segments.Length; segmentIndex++)
			{
				// Empty segments get no object and add no spacing, so a skipped segment leaves no
				// gap.
				if (segments[segmentIndex].Count > 0)
				{
					var segment = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Segment")) as GameObject;
					// Segments are named by index and entries by enum name; HighlightBestElement
					// finds entries by that name inside each segment.
					segment.name = segmentIndex.ToString();
					segment.transform.parent = Main.GuiBank.transform.Find(NameBankSegments);

					for (var elementIndex = 0; elementIndex < segments[segmentIndex].Count; elementIndex++)
					{
						var bankElement = segments[segmentIndex][elementIndex];

						if (bankElement == BankElement.IapGold100 ||
							bankElement == BankElement.IapGold50 ||
							bankElement == BankElement.IapGold25 ||
							bankElement == BankElement.IapGold10 ||
							bankElement == BankElement.IapGold5 ||
							bankElement == BankElement.IapGold2 ||
							bankElement == BankElement.IapGold1)
						{
							var bankElementIap = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Iap")) as GameObject;
							bankElementIap.name = bankElement.ToString();
							bankElementIap.transform.parent = segment.transform;

							// The same shift goes to both the sprite Y and the collider Y, so the
							// tap area stays aligned with the drawn entry.
							bankElementIap.GetComponent<GuiSpriteParent>().YByWidth = shift;
							bankElementIap.GetComponent<GuiSpriteParent>().ColliderYByWidth = shift;

							var buttonAction = GetButtonActionForBankElement(bankElement);
							// The action is set on both the button and its borders child, so a tap
							// on either one runs the same purchase.
							bankElementIap.transform.Find("Button").Find("Button").GetComponent<GuiSprite>().ButtonAction = buttonAction;
							bankElementIap.transform.Find("Button").Find("Borders").GetComponent<GuiSprite>().ButtonAction = buttonAction;

							bankElementIap.transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite("bank_" + bankElement.ToString().ToLower());
							bankElementIap.transform.Find("Button").Find("Text").GetComponent<TextMesh>().GetComponent<IapTextRefresh>().Iap = GetIapType(bankElement);

							var reward = GetRewardForBankElement(bankElement);
							// With a bonus, the base goes in the Up line and the bonus replaces
							// "[0]" in the Down line. For example, IapGold5 shows 500000 with a
							// 100000 bonus, while IapGold2 (bonus 0) shows only 200000 in the Mid
							// line.
							if (reward[1] > 0)
							{
								bankElementIap.transform.Find("Text").Find("Up").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(reward[0], true);
								bankElementIap.transform.Find("Text").Find("Down").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#bank_bonus_iap_gold").Replace("[0]", Localization.GetSeparatedNumberLong(reward[1], true));
							}
							else
							{
								bankElementIap.transform.Find("Text").Find("Mid").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(reward[0], true);
							}
						}
						else if (bankElement == BankElement.IapSpellbook2)
						{
							// The spellbook offer only gets its position here; its button and
							// texts are not set by this method.
							var bankElementIapSpellbook = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Iap_Spellbook")) as GameObject;
							bankElementIapSpellbook.name = bankElement.ToString();
							bankElementIapSpellbook.transform.parent = segment.transform;

							bankElementIapSpellbook.GetComponent<GuiSpriteParent>().YByWidth = shift;
							bankElementIapSpellbook.GetComponent<GuiSpriteParent>().ColliderYByWidth = shift;
						}
						else if (bankElement == BankElement.RestorePurchases)
						{
							var bankElementIap = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Restore_Purchases")) as GameObject;
							bankElementIap.name = bankElement.ToString();
							bankElementIap.transform.parent = segment.transform;

							bankElementIap.GetComponent<GuiSpriteParent>().YByWidth = shift;
							bankElementIap.GetComponent<GuiSpriteParent>().ColliderYByWidth = shift;
						}
						else if (bankElement == BankElement.ShareFacebook || bankElement == BankElement.ShareTwitter)
						{
							var bankElementIap = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Share")) as GameObject;
							bankElementIap.name = bankElement.ToString();
							bankElementIap.transform.parent = segment.transform;

							bankElementIap.GetComponent<GuiSpriteParent>().YByWidth = shift;
							bankElementIap.GetComponent<GuiSpriteParent>().ColliderYByWidth = shift;

							var buttonAction = GetButtonActionForBankElement(bankElement);
							bankElementIap.transform.Find("Button").Find("Button").GetComponent<GuiSprite>().ButtonAction = buttonAction;
							bankElementIap.transform.Find("Button").Find("Borders").GetComponent<GuiSprite>().ButtonAction = buttonAction;

							bankElementIap.transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite("bank_" + bankElement.ToString().ToLower());
							bankElementIap.transform.Find("Button").Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#bank_social_tell_about_game");

							var reward = GetRewardForBankElement(bankElement);
							bankElementIap.transform.Find("Text").Find("Mid").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(reward[0], true);
						}
						else if (bankElement == BankElement.ShareFreeFacebook || bankElement == BankElement.ShareFreeTwitter)
						{
							var bankElementIap = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Share_Free")) as GameObject;
							bankElementIap.name = bankElement.ToString();
							bankElementIap.transform.parent = segment.transform;

							bankElementIap.GetComponent<GuiSpriteParent>().YByWidth = shift;
							bankElementIap.GetComponent<GuiSpriteParent>().ColliderYByWidth = shift;

							var buttonAction = GetButtonActionForBankElement(bankElement);
							bankElementIap.transform.Find("Button").Find("Button").GetComponent<GuiSprite>().ButtonAction = buttonAction;
							bankElementIap.transform.Find("Button").Find("Borders").GetComponent<GuiSprite>().ButtonAction = buttonAction;

							bankElementIap.transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite("bank_" + bankElement.ToString().ToLower());
							bankElementIap.transform.Find("Button").Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#bank_social_tell_about_game");
							// Free-share entries show no reward amount, only the received text
							// passed through AddLineBreaks with a limit of 14.
							bankElementIap.transform.Find("Text").Find("Mid").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#bank_reward_received"), 14);
						}

						shift += ElementsInterval;
					}
					
					shift += SegmentsInterval;
				}
			}

			// The lowest scroll position is the accumulated negative shift offset by the screen
			// proportions, then clamped so it never goes above 0. For example, two share entries
			// and six gold entries in two segments give shift = 8 × -0.16 + 2 × -0.055 = -1.39
			// before the screen term is added.
			var minPos = shift + (0.4f * GameScreen.ShiftY() + GameScreen.Height()) / GameScreen.Width() - 0.32f;
			if (minPos > 0) { minPos = 0; }
			Main.GuiBank.GetComponent<GuiScroll>().ScrollingMinPosition.y = minPos;

		}

		/// <summary>
		/// Returns the shared static arrays, not copies, so writing into the result would change
		/// that reward for every later caller. Elements without a gold reward get a new {-1, 0}.
		/// </summary>
		private static long[] GetRewardForBankElement(BankElement bankElement)
		{
			switch (bankElement)
			{
				case BankElement.ShareFacebook:
					return RewardShareFacebook;
				case BankElement.ShareTwitter:
					return RewardShareTwitter;
				case BankElement.IapGold100:
					return RewardGold100;
				case BankElement.IapGold50:
					return RewardGold50;
				case BankElement.IapGold25:
					return RewardGold25;
				case BankElement.IapGold10:
					return RewardGold10;
				case BankElement.IapGold5:
					return RewardGold5;
				case BankElement.IapGold2:
					return RewardGold2;
				case BankElement.IapGold1:
					return RewardGold1;
				default:
					return new long[] { -1, 0 };
			}
		}

		/// <summary>
		/// Every element without its own purchase type, including the spellbook and restore
		/// entries, maps to gold1.
		/// </summary>
		private static IapPurchaser.IapPurchaseType GetIapType(BankElement bankElement)
		{
			switch (bankElement)
			{
				case BankElement.IapGold100:
					return IapPurchaser.IapPurchaseType.gold100;
				case BankElement.IapGold50:
					return IapPurchaser.IapPurchaseType.gold50;
				case BankElement.IapGold25:
					return IapPurchaser.IapPurchaseType.gold25;
				case BankElement.IapGold10:
					return IapPurchaser.IapPurchaseType.gold10;
				case BankElement.IapGold5:
					return IapPurchaser.IapPurchaseType.gold5;
				case BankElement.IapGold2:
					return IapPurchaser.IapPurchaseType.gold2;
				case BankElement.IapGold1:
					return IapPurchaser.IapPurchaseType.gold1;
				default:
					return IapPurchaser.IapPurchaseType.gold1;
			}
		}

		/// <summary>
		/// Elements without a case here, such as RestorePurchases, IapSpellbook2 and None, get
		/// EmptyButton.
		/// </summary>
		private static GuiSprite.ButtonActions GetButtonActionForBankElement(BankElement bankElement)
		{
			switch (bankElement)
			{
				case BankElement.ShareFacebook:
					return GuiSprite.ButtonActions.ShareFacebook;
				case BankElement.ShareTwitter:
					return GuiSprite.ButtonActions.ShareTwitter;
				case BankElement.ShareFreeFacebook:
					return GuiSprite.ButtonActions.ShareFreeFacebook;
				case BankElement.ShareFreeTwitter:
					return GuiSprite.ButtonActions.ShareFreeTwitter;
				case BankElement.IapGold100:
					return GuiSprite.ButtonActions.InAppPurchaseGold100;
				case BankElement.IapGold50:
					return GuiSprite.ButtonActions.InAppPurchaseGold50;
				case BankElement.IapGold25:
					return GuiSprite.ButtonActions.InAppPurchaseGold25;
				case BankElement.IapGold10:
					return GuiSprite.ButtonActions.InAppPurchaseGold10;
				case BankElement.IapGold5:
					return GuiSprite.ButtonActions.InAppPurchaseGold5;
				case BankElement.IapGold2:
					return GuiSprite.ButtonActions.InAppPurchaseGold2;
				case BankElement.IapGold1:
					return GuiSprite.ButtonActions.InAppPurchaseGold1;
				default:
					return GuiSprite.ButtonActions.EmptyButton;
			}
		}

		/// <summary>
		/// True in the Windows and macOS editors and on Android and iPhone players; every other
		/// platform gets no gold purchases.
		/// </summary>
		public static bool IapsAvailable()
		{
			var available = false;
			if (Application.platform == RuntimePlatform.WindowsEditor
			    || Application.platform == RuntimePlatform.OSXEditor)
			{
				available = true;
			}
			else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				available = true;
			}
			return available;
		}

		public static bool SpecialOffersAvailable()
		{
			return SpellbookOfferAvailable();
		}

		/// <summary>
		/// The offer counts only while its state is Offered and its end time, compared in Unix
		/// milliseconds, is still strictly in the future.
		/// </summary>
		public static bool SpellbookOfferAvailable()
		{
			return Save.SpellbookOfferState == Save.IapSpecialOffersStates.Offered && Save.SpellbookOfferEndDate > Main.GetCurrentUnixTimeMilliseconds();
		}

		public static bool ShareAvailable()
		{
			return true;
		}

		/// <summary>
		/// Narrower than IapsAvailable because Android is excluded here.
		/// </summary>
		public static bool RestorePurchasesAvailable()
		{
			var available = false;
			if (Application.platform == RuntimePlatform.WindowsEditor
			    || Application.platform == RuntimePlatform.OSXEditor
				|| Application.platform == RuntimePlatform.IPhonePlayer)
			{
				available = true;
			}
			return available;
		}

		/// <summary>
		/// Unity coroutine, so its waits happen only when it is started as one. When rewarded, base
		/// plus bonus (5000) is granted and saved before the page opens, and SharedFacebook = 1
		/// makes the next GenerateBank show the free-share entry in place of the paid-share one.
		/// </summary>
		public static IEnumerator OpeningFacebook(bool rewarded)
		{
			var addGold = RewardShareFacebook[0] + RewardShareFacebook[1];

			GameAnalytics.Sharing("Facebook", rewarded);
			if (rewarded)
			{
				Main.ChangeGold(addGold, false, false);
				Save.SharedFacebook = 1;
				Save.WriteOnDisk(true);
			}

			var url = "https://www.facebook.com/sharer/sharer.php?u=" + Urls.FormatUrl(Urls.GameLandingPage);
			// Web builds open the share page in a new browser tab through JavaScript instead of
			// Application.OpenURL.
			if (!Main.WebBuild())
			{
				Application.OpenURL(url);
			}
			else
			{
				Application.ExternalEval("window.open('" + url + "','_blank')");
			}

			// After half a second LeftApplication is cleared, and the menu is closed and reopened
			// on the Bank tab.
			yield return new WaitForSeconds(0.5f);
			Main.LeftApplication = false;

			if (rewarded)
			{
				// The notification icon name follows the same "bank_" plus lowercased enum name
				// pattern as the entry sprites.
				Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_received").Replace("[0]", Localization.GetSeparatedNumberLong(addGold, true)), 23), "bank_sharefacebook");
			}
			Main.CloseMainMenu();
			Main.OpenMainMenu(Main.MainMenuTabs.Bank, false, true);
		}

		public static IEnumerator OpeningTwitter(bool rewarded)
		{
			var addGold = RewardShareTwitter[0] + RewardShareTwitter[1];

			GameAnalytics.Sharing("Twitter", rewarded);
			if (rewarded)
			{
				Main.ChangeGold(addGold, false, false);
				Save.SharedTwitter = 1;
				Save.WriteOnDisk(true);
			}

			if (!Main.WebBuild())
			{
				try
				{
					Application.OpenURL("twitter://post?message=" + Urls.FormatUrl(Localization.GetLocalizedText("#tell_about_game_twitter_post").Replace("[0]", Urls.GameLandingPage)));
				}
				catch (System.Exception)
				{
					DebugLogger.Log("No Twitter found!");
					// The exception is logged and rethrown, which ends the coroutine before any of
					// the steps below run.
					throw;
				}
				yield return new WaitForSeconds(0.5f);
			}

			// If Main.LeftApplication is still false after the wait, the web intent page is opened
			// instead. Web builds skip the app attempt, so only this flag decides for them.
			if (!Main.LeftApplication)
			{
				var url = "https://twitter.com/intent/tweet?text=" + Urls.FormatUrl(Localization.GetLocalizedText("#tell_about_game_twitter_post").Replace("[0]", Urls.GameLandingPage));
				if (!Main.WebBuild())
				{
					Application.OpenURL(url);
				}
				else
				{
					Application.ExternalEval("window.open('" + url + "','_blank')");
				}
			}
			else
			{
				Main.LeftApplication = false;
			}
			yield return new WaitForSeconds(0.5f);

			Main.LeftApplication = false;

			if (rewarded)
			{
				Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_received").Replace("[0]", Localization.GetSeparatedNumberLong(addGold, true)), 23), "bank_sharetwitter");
			}
			Main.CloseMainMenu();
			Main.OpenMainMenu(Main.MainMenuTabs.Bank, false, true);
		}

		/// <summary>
		/// Candidates are checked in a fixed order (unused shares, then Gold100, 25, 10, 5, 2).
		/// Each one whose base plus bonus covers neededGold replaces the current pick, so the last
		/// covering one wins; if none covers it, the first candidate checked stays picked. Example
		/// with both shares used and neededGold = 600000: Gold100, Gold25, Gold10 and Gold5
		/// (exactly 600000) each take over, Gold2 (200000) does not, so Gold5 is highlighted.
		/// </summary>
		public static void HighlightBestIap(long neededGold)
		{
			var highlightedElement = BankElement.None;

			if (ShareAvailable())
			{
				if (Save.SharedFacebook == 0)
				{
					if (RewardShareFacebook[0] + RewardShareFacebook[1] >= neededGold || highlightedElement == BankElement.None)
					{
						highlightedElement = BankElement.ShareFacebook;
					}
				}
				if (Save.SharedTwitter == 0)
				{
					if (RewardShareTwitter[0] + RewardShareTwitter[1] >= neededGold || highlightedElement == BankElement.None)
					{
						highlightedElement = BankElement.ShareTwitter;
					}
				}
			}
			if (IapsAvailable())
			{
				if (RewardGold100[0] + RewardGold100[1] >= neededGold || highlightedElement == BankElement.None)
				{
					highlightedElement = BankElement.IapGold100;
				}
				if (RewardGold25[0] + RewardGold25[1] >= neededGold || highlightedElement == BankElement.None)
				{
					highlightedElement = BankElement.IapGold25;
				}
				if (RewardGold10[0] + RewardGold10[1] >= neededGold || highlightedElement == BankElement.None)
				{
					highlightedElement = BankElement.IapGold10;
				}
				if (RewardGold5[0] + RewardGold5[1] >= neededGold || highlightedElement == BankElement.None)
				{
					highlightedElement = BankElement.IapGold5;
				}
				if (RewardGold2[0] + RewardGold2[1] >= neededGold || highlightedElement == BankElement.None)
				{
					highlightedElement = BankElement.IapGold2;
				}
			}

			HighlightBestElement(highlightedElement);
		}

		/// <summary>
		/// Needs Main.GuiBank from GenerateBank. Only the first segment with a child named after
		/// the element is used; None, or an element not on screen, highlights nothing.
		/// </summary>
		public static void HighlightBestElement(BankElement highlightedElement)
		{
			if (highlightedElement != BankElement.None)
			{
				foreach (Transform segment in Main.GuiBank.transform.Find(NameBankSegments))
				{
					var highlightObject = segment.Find(highlightedElement.ToString());
					if (highlightObject != null)
					{
						SetBankHighlighting(true, highlightObject.Find("Back").Find("Highlight").gameObject);
						break;
					}
				}
			}
		}

		public static bool RefreshIsNeeded = false;

		/// <summary>
		/// Turning on with a null element does nothing. Turning off acts only when a highlight is
		/// stored, and clears it afterward.
		/// </summary>
		public static void SetBankHighlighting(bool turnOn, GameObject newElement = null)
		{
			if (turnOn)
			{
				if (newElement != null)
				{
					Main.GuiBankHighlight = newElement;
					Main.GuiBankHighlight.SetActive(true);

					var guiScroll = Main.GuiBank.GetComponent<GuiScroll>();
					// newElement is the Highlight object under Back, so parent.parent is the entry
					// root that carries YByWidth. The target is that Y plus the height-to-width
					// ratio minus 0.85, clamped into the scroll range; e.g. an entry at -0.32 on a
					// 1080×1920 screen gives -0.32 + 1.778 - 0.85 ≈ 0.608 before clamping.
					var y = newElement.transform.parent.parent.GetComponent<GuiSpriteParent>().YByWidth + GameScreen.Height() / (float)GameScreen.Width() + HighlightingScrollingShift;
					if (y > guiScroll.ScrollingMaxPosition.y)
					{
						y = guiScroll.ScrollingMaxPosition.y;
					}
					else if (y < guiScroll.ScrollingMinPosition.y)
					{
						y = guiScroll.ScrollingMinPosition.y;
					}
					DebugLogger.Log("NewScrollingY: " + y);
					guiScroll.ScrollingPosition = new Vector2(0, y);
				}
			}
			else if (Main.GuiBankHighlight != null)
			{
				Main.GuiBankHighlight.SetActive(false);
				Main.GuiBankHighlight = null;
			}
		}
	}
}
