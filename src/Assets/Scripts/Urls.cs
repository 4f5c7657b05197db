/*
 * Escapes a URL string and also encodes each '#' as %23, which Uri.EscapeUriString keeps; the '#'
 * prepended before escaping is stripped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts{
	public class Urls{
		// game urls
		public static string GameLandingPage = "http://studio-games.example/games/wizard-swipe.html";

		public static string FormatUrl(string oldUrl) {
			var handledUrl = Uri.EscapeUriString("#"+oldUrl);
			handledUrl = handledUrl.Remove(0, 1).Replace("#", "%23");
			return handledUrl;
		}
	}
}
