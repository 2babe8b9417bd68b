// Stand-in for the Soomla store library (Soomla.Store: store assets, StoreInfo, StoreInventory, StoreEvents):
// plain, written from the game's calls; no library code. The stand-in market never sells.
using System.Collections.Generic;

namespace Soomla.Store
{
    /// <summary>What the game hands to SoomlaStore.Initialize: every item the store knows.</summary>
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
        LifetimeVG[] GetLifeTimeVGs();
    }

    public static class SoomlaStore
    {
        /// <summary>Fills StoreInfo from the assets (replacing what an earlier call put there). Balances are
        /// not touched: they stay in PlayerPrefs from earlier runs.</summary>
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.Fill(storeAssets);
        }
    }

    /// <summary>The items known since SoomlaStore.Initialize.</summary>
    public static class StoreInfo
    {
        private static readonly List<VirtualCurrency> currencies = new List<VirtualCurrency>();
        private static readonly Dictionary<string, VirtualItem> itemsById = new Dictionary<string, VirtualItem>();

        public static List<VirtualCurrency> Currencies { get { return currencies; } }

        /// <summary>The item with this id; throws VirtualItemNotFoundException for an id the store does not know.</summary>
        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            if (itemId == null || !itemsById.TryGetValue(itemId, out item))
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            return item;
        }

        internal static void Fill(IStoreAssets assets)
        {
            currencies.Clear();
            itemsById.Clear();
            if (assets == null)
            {
                return;
            }
            foreach (VirtualCurrency c in assets.GetCurrencies() ?? new VirtualCurrency[0])
            {
                currencies.Add(c);
                Add(c);
            }
            foreach (VirtualGood g in assets.GetGoods() ?? new VirtualGood[0])
            {
                Add(g);
            }
            foreach (LifetimeVG g in assets.GetLifeTimeVGs() ?? new LifetimeVG[0])
            {
                Add(g);
            }
            foreach (VirtualCurrencyPack p in assets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0])
            {
                Add(p);
            }
        }

        private static void Add(VirtualItem item)
        {
            if (item != null)
            {
                itemsById[item.ItemId] = item;
            }
        }
    }

    public static class StoreInventory
    {
        /// <summary>Buys one of the item with this id (as its PurchaseType says); throws what the purchase throws.</summary>
        public static void BuyItem(string itemId, string payload)
        {
            PurchasableVirtualItem item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            if (item == null)
            {
                throw new System.InvalidOperationException(itemId + " cannot be bought");
            }
            item.Buy(payload);
        }
    }

    public static class StoreEvents
    {
        /// <summary>Raised on every change of a good's balance: (good, new balance, amount added; negative when taken).</summary>
        public static System.Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate { };

        /// <summary>Called by the game after a purchase it started has failed.</summary>
        public static System.Action OnOperationFailed = delegate { };

        internal static void RaiseGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
        {
            System.Action<VirtualGood, int, int> handlers = OnGoodBalanceChanged;
            if (handlers != null)
            {
                handlers(good, balance, amountAdded);
            }
        }
    }

    /// <summary>Thrown by StoreInfo.GetItemByItemId for an id the store does not know.</summary>
    public class VirtualItemNotFoundException : System.Exception
    {
        public VirtualItemNotFoundException(string itemId)
            : base("No virtual item with id '" + itemId + "'")
        {
        }
    }

    /// <summary>Thrown when the balance paid with is short of the price; nothing changes.</summary>
    public class InsufficientFundsException : System.Exception
    {
        public InsufficientFundsException(string itemId, string paidWithItemId, int price, int balance)
            : base("Cannot buy " + itemId + ": it costs " + price + " " + paidWithItemId + ", the balance is " + balance)
        {
        }
    }

    /// <summary>Thrown by every market purchase: the stand-in market never charges, so the purchase stays unpaid.</summary>
    public class MarketPurchaseFailedException : System.Exception
    {
        public MarketPurchaseFailedException(string productId)
            : base("Market purchase of " + productId + " failed: the stand-in market never charges")
        {
        }
    }
}
