/*
 * Shop contents: items keyed by an integer index, each with a product identifier, a bonus amount
 * and best-deal and most-popular flags.
 */
using System.Collections.Generic;

using Alsanor.Coroutines;

namespace DorlaRia {
    public class ShopConfig {
        public Dictionary<int, ShopItem> ShopItemsByIndex;
    }

    public class ShopItem {
        public string ProductIdentifier;
        public int Bonus;
        public bool BestDeal;
        public bool MostPopular;
    }
}
