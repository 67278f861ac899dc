namespace Soomla.Store.Example {

	/// <summary>
	/// The game's store item: buying NO_AD removes the interstitial ads.
	/// </summary>
	public class SoomlaScript {

		public static readonly VirtualItem NO_AD = new VirtualItem("no_ads");
	}
}
