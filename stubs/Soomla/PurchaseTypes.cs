// Stand-in for the Soomla store library (Soomla.Store purchase types): plain, written from the game's calls;
// no library code. PurchaseWithMarket is billing, and the stand-in market never sells: it answers unpaid, always.

namespace Soomla.Store
{
    /// <summary>How an item is paid for; Buy pays and then hands the item over.</summary>
    public abstract class PurchaseType
    {
        /// <summary>The item this way of paying belongs to (set by the item's constructor).</summary>
        internal PurchasableVirtualItem AssociatedItem;

        internal abstract void Buy(string payload);
    }

    /// <summary>Paid with a balance of another item (usually the currency): amount is taken from targetItemId.</summary>
    public class PurchaseWithVirtualItem : PurchaseType
    {
        private readonly string targetItemId;
        private readonly int amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            this.targetItemId = targetItemId;
            this.amount = amount;
        }

        /// <summary>Takes the price and gives the item, or throws InsufficientFundsException and changes nothing.</summary>
        internal override void Buy(string payload)
        {
            VirtualItem target = StoreInfo.GetItemByItemId(targetItemId);
            int balance = target.GetBalance();
            if (balance < amount)
            {
                throw new InsufficientFundsException(AssociatedItem.ItemId, targetItemId, amount, balance);
            }
            target.Take(amount);
            AssociatedItem.GiveOnPurchase();
        }
    }

    /// <summary>Paid with real money through the platform's market. The stand-in market never charges, so every
    /// purchase stays unpaid: it prints a line and throws MarketPurchaseFailedException; no balance changes.</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        private readonly string productId;
        private readonly double price;

        public PurchaseWithMarket(string productId, double price)
        {
            this.productId = productId;
            this.price = price;
        }

        internal override void Buy(string payload)
        {
            string what = AssociatedItem.ItemId + " (product " + productId + ", price " + price + ")";
            UnityEngine.Debug.Log("Store: the market here is a stand-in that never charges; " + what + " stays unpaid.");
            throw new MarketPurchaseFailedException(productId);
        }
    }
}
