// Stand-in for the Google Mobile Ads service: no ad network is reached. An ad loads at once, and the
// loads and shows are counted so a run can see that an interstitial was loaded and shown.
namespace GoogleMobileAds.Api {

	public class AdRequest {
		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class InterstitialAd {
		public static int loads, shows;
		bool loaded;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) {
			loaded = true;
			loads++;
		}

		public bool IsLoaded() => loaded;

		public void Destroy() { loaded = false; }

		public void Show() {
			loaded = false;
			shows++;
		}
	}
}
