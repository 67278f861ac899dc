// Stand-in for the Soomla store, a billing service: no store is reached and it answers unpaid. BuyItem
// records the request and completes no purchase; a balance is 0 unless a test sets it in balances.
using System.Collections.Generic;

namespace Soomla.Store {

	public class VirtualItem {
		public readonly string ItemId;
		public VirtualItem(string itemId) { ItemId = itemId; }
	}

	public static class StoreInventory {
		public static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
		public static readonly List<string> purchasesAsked = new List<string>();

		public static int GetItemBalance(string itemId) => balances.TryGetValue(itemId, out int balance) ? balance : 0;
		public static void BuyItem(string itemId) { purchasesAsked.Add(itemId); }
	}
}
