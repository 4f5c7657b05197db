using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts {
	public class UnityAdsInitializer: MonoBehaviour {
		[SerializeField] bool testMode;
		[SerializeField] string androidGameId = "YOUR_ANDROID_GAME_ID";
		[SerializeField] string iosGameId = "YOUR_IOS_GAME_ID";

		// Use this for initialization
		void Start(){
			string gameId = null;
#if UNITY_IOS
			gameId = iosGameId;
#elif UNITY_ANDROID
			gameId = androidGameId;
#elif UNITY_EDITOR
			gameId = androidGameId;
#endif

			if(Advertisement.isSupported && !Advertisement.isInitialized) {
				Advertisement.Initialize(gameId, testMode);
			}
		}
	}
}
