/*
 * Decides when to ask the player for a review and opens the store, website or mail client for it.
 * While the level list is on screen, a short timer triggers TryToRequestReview. That method moves
 * the saved rating state NotRated → FirstRequestRefused → AllRequestsRefused at 7 and 19 unlocked
 * levels, showing the rate window each time. Going to the store or website marks the game Rated,
 * which stops further requests. Store names, links and texts come from localization keys built
 * from the platform's store type.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts {

	public class Reviews : MonoBehaviour {

		private const int LevelNumberFirstRequest = 7;
		private const int LevelNumberLastRequest = 19;

		/// <summary>
		/// Saved in Save.GameRatedState. Each state stage is entered before its window is shown, so
		/// a window closed without a choice still counts as refused.
		/// </summary>
		public enum GameRatedState {
			NotRated,
			FirstRequestRefused,
			AllRequestsRefused,
			Rated
		}

		public enum TypeOfStore {
			None,
			GooglePlay,
			AppStore
		}

		private const float ShowWindowMaxTime = 0.25f;
		private static float ShowWindowCurrentTime = 0f;

		/// <summary>
		/// Needs the main menu on the Levels tab with no level window open. Leaving that screen
		/// resets the timer.
		/// </summary>
		public static void WaitToShowRateGameWindow() {
			if (Main.GameState == Main.GameStates.MainMenu && Main.MainMenuTab == Main.MainMenuTabs.Levels
			    && !Main.SelectLevelWindowActive) {
				// The timer stops at its maximum, so TryToRequestReview runs once per visit after
				// 0.25 s of unscaled time.
				if (ShowWindowCurrentTime < ShowWindowMaxTime) {
					ShowWindowCurrentTime += Time.unscaledDeltaTime;
					if (ShowWindowCurrentTime >= ShowWindowMaxTime) {
						ShowWindowCurrentTime = ShowWindowMaxTime;
						TryToRequestReview();
					}
				}
			}
			else {
				ShowWindowCurrentTime = 0;
			}
		}

		public static TypeOfStore GetCurrentStoreType() {
			
			RuntimePlatform platform = Application.platform;
			if (platform == RuntimePlatform.Android) {
				return TypeOfStore.GooglePlay;
			}
			
			if (platform == RuntimePlatform.IPhonePlayer) {
				return TypeOfStore.AppStore;
			}
			
			return TypeOfStore.None;
		}

		public static string CurrentStoreName() {
			TypeOfStore type = GetCurrentStoreType();
			// Builds the key from the lowercase enum name, for example "#store_name_googleplay".
			return Localization.GetLocalizedText("#store_name_" + type.ToString().ToLower());
		}

		public static void OpenSettingsReviewWindow() {

			TypeOfStore storeType = GetCurrentStoreType();
			GameAnalytics.LeaveReview(GameAnalytics.LeaveReviewType.SettingsWindowOpen, CurrentStoreName());
			if (storeType == TypeOfStore.None) {
				Main.ShowDialogWindow(GuiSprite.ButtonActions.SettingsReviewWindowEmail,
				                       GuiSprite.ButtonActions.DialogNo, 
				                       Localization.GetLocalizedText("#settings_review_window_email")
				                       .Replace("[0]", Localization.GetLocalizedText("#developers_email")));
			}
			else {
				Main.ShowDialogWindow(GuiSprite.ButtonActions.SettingsReviewWindowStore,
				                       GuiSprite.ButtonActions.DialogNo, 
				                       Localization.GetLocalizedText("#settings_review_window_store")
				                       .Replace("[0]", CurrentStoreName()));
			}
			
		}

		public static void GoToWebsite() {
			// Saved as Rated before leaving the game, so no later review request appears.
			Save.GameRatedState = GameRatedState.Rated;
			Save.WriteOnDisk();
			string link = Localization.GetLocalizedText("#game_website");
			// Web builds open the link in a new browser tab through JavaScript; other builds use
			// Application.OpenURL.
			if (Main.WebBuild()) {
				Application.ExternalEval("window.open('" + link + "','_blank')");
			}
			else {
				Application.OpenURL(link);
			}
		}

		public static void GoToApplicationInStore() {
			
			TypeOfStore storeType = GetCurrentStoreType();
			Save.GameRatedState = GameRatedState.Rated;
			Save.WriteOnDisk();
			if (storeType != TypeOfStore.None) {
				Application.OpenURL(Localization.GetLocalizedText("#store_link_game_" + storeType.ToString().ToLower()));
			}
			else {
				DebugLogger.LogError("Can't find such store to leave feedback");
			}
		}

		public static void SendFeedbackEmail() {
			string emailAdress = Localization.GetLocalizedText("#developers_email");
			// Subject and body are URI-escaped so spaces and symbols survive inside the mailto
			// link.
			string emailTitle = System.Uri.EscapeDataString(Localization.GetLocalizedText("#feedback_email_title").Replace("[0]", Localization.GetLocalizedText("#game_name")));
			string body = System.Uri.EscapeDataString(Localization.GetLocalizedText("#feedback_email_text"));
			Application.OpenURL("mailto:" + emailAdress + "?subject=" + emailTitle + "&body=" + body);
		}
		
		public static void TryToRequestReview() {
			// The first request needs at least 7 unlocked levels. The second needs the first to
			// have happened and at least 19 levels, and adds the text saying it will not appear
			// again.
			if (Save.GameRatedState == GameRatedState.NotRated
			    && Save.UnlockedLevels >= LevelNumberFirstRequest) {
				
				// The state is written to disk before the window opens.
				Save.GameRatedState = GameRatedState.FirstRequestRefused;
				Save.WriteOnDisk(false);
				bool supportsInAppReview = false;
				if (supportsInAppReview) {
					DebugLogger.Log("Requested store review (in game)");
				}
				else {
					// Platforms without a store get the website request text.
					if (GetCurrentStoreType() != TypeOfStore.None) {
						ShowRateGameWindow(Localization.GetLocalizedText("#review_request_store")
						                   .Replace("[0]", CurrentStoreName()));
					}
					else {
						ShowRateGameWindow(Localization.GetLocalizedText("#visit_site_request"));
					}
				}

			}
			else if (Save.GameRatedState == GameRatedState.FirstRequestRefused
			         && Save.UnlockedLevels >= LevelNumberLastRequest) {

				Save.GameRatedState = GameRatedState.AllRequestsRefused;
				Save.WriteOnDisk(false);
				bool supportsInAppReview = false;
				if (supportsInAppReview) {
					DebugLogger.Log("Requested store review (in game)");
				}
				else {
					if (GetCurrentStoreType() != TypeOfStore.None) {
						ShowRateGameWindow(Localization.GetLocalizedText("#review_request_store")
						                   .Replace("[0]", CurrentStoreName())
						                   + "\n\n" + Localization.GetLocalizedText("#request_will_never_appear_again"));
					}
					else {
						ShowRateGameWindow(Localization.GetLocalizedText("#visit_site_request")
						                   + "\n\n" + Localization.GetLocalizedText("#request_will_never_appear_again"));
					}
				}
			}

		}

		public static void ShowRateGameWindow(string dialogText) {
			GameAnalytics.LeaveReview(GameAnalytics.LeaveReviewType.DialogAppear, CurrentStoreName());
			Main.StopTap();
			Main.BlockAllButtons();
			Main.GuiRateGameWindow = Instantiate(Resources.Load("GUI/GUI_Rate_Game_Window")) as GameObject;
			// The text is passed through Localization.AddLineBreaks with 30 before being shown.
			Main.GuiRateGameWindow.transform.Find("Window/Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(dialogText, 30);
			Main.GuiRateGameWindow.SetActive(true);
		}

		public static void CloseRateGameWindow() {
			Main.StopTap();
			Main.UnblockAllButtons();
			// Buttons two levels below the window root are taken out of Main.GuiButtons before the
			// window is destroyed, so the global list keeps no destroyed buttons.
			foreach (Transform child in Main.GuiRateGameWindow.transform) {
				foreach (Transform child2 in child) {
					if (child2.GetComponent<GuiSprite>() != null 
					    && child2.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None) {
						Main.GuiButtons.Remove(child2.gameObject);
					}
				}
			}

			Destroy(Main.GuiRateGameWindow);
		}

		
	}
}
