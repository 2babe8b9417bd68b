// Stand-in for the Soomla store library (Soomla.Store virtual items): plain, written from the game's calls;
// no library code. Balances live in UnityEngine.PlayerPrefs; the stand-in market never sells.

namespace Soomla.Store
{
    /// <summary>Anything the store counts: a name, an id and a balance kept in PlayerPrefs (the description is
    /// taken by the constructors the game calls, and not kept).</summary>
    public abstract class VirtualItem
    {
        private readonly string name;
        private readonly string itemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            this.name = name;
            this.itemId = itemId;
        }

        public string ItemId { get { return itemId; } }

        /// <summary>PlayerPrefs key holding this item's balance.</summary>
        internal string BalanceKey { get { return "store.balance." + itemId; } }

        /// <summary>Most this item can hold; a lifetime good holds at most one.</summary>
        internal virtual int MaxBalance { get { return int.MaxValue; } }

        public int GetBalance()
        {
            return UnityEngine.PlayerPrefs.GetInt(BalanceKey, 0);
        }

        /// <summary>Adds amount (held within 0..MaxBalance) and returns the new balance.</summary>
        public int Give(int amount)
        {
            long wanted = (long)GetBalance() + amount;
            return SetBalance(wanted);
        }

        /// <summary>Removes amount (the balance never drops below 0) and returns the new balance.</summary>
        public int Take(int amount)
        {
            long wanted = (long)GetBalance() - amount;
            return SetBalance(wanted);
        }

        /// <summary>Sets the balance outright (held within 0..MaxBalance) and returns it.</summary>
        public int ResetBalance(int balance)
        {
            return SetBalance(balance);
        }

        private int SetBalance(long wanted)
        {
            int old = GetBalance();
            int balance = (int)System.Math.Max(0L, System.Math.Min(wanted, (long)MaxBalance));
            if (balance == old)
            {
                return balance;
            }
            UnityEngine.PlayerPrefs.SetInt(BalanceKey, balance);
            UnityEngine.PlayerPrefs.Save();
            OnBalanceChanged(balance, balance - old);
            return balance;
        }

        /// <summary>Called after every real change of the balance.</summary>
        internal virtual void OnBalanceChanged(int balance, int amountAdded)
        {
        }

        public override string ToString()
        {
            return GetType().Name + " " + itemId + " (" + name + ")";
        }
    }

    /// <summary>An item that can be bought the way its PurchaseType says.</summary>
    public abstract class PurchasableVirtualItem : VirtualItem
    {
        private readonly PurchaseType purchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            this.purchaseType = purchaseType;
            if (purchaseType != null)
            {
                purchaseType.AssociatedItem = this;
            }
        }

        public PurchaseType PurchaseType { get { return purchaseType; } }

        /// <summary>Buys one: pays through the PurchaseType, then hands over what was bought.</summary>
        public void Buy(string payload)
        {
            if (purchaseType == null)
            {
                throw new System.InvalidOperationException(ItemId + " has no purchase type");
            }
            if (GetBalance() >= MaxBalance)
            {
                UnityEngine.Debug.Log("Store: " + ItemId + " is already owned; nothing bought.");
                return;
            }
            purchaseType.Buy(payload);
        }

        /// <summary>What the buyer receives once paid.</summary>
        internal abstract void GiveOnPurchase();
    }

    /// <summary>A good: every change of its balance raises StoreEvents.OnGoodBalanceChanged.</summary>
    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }

        internal override void GiveOnPurchase()
        {
            Give(1);
        }

        internal override void OnBalanceChanged(int balance, int amountAdded)
        {
            StoreEvents.RaiseGoodBalanceChanged(this, balance, amountAdded);
        }
    }

    /// <summary>A good used up one at a time; any balance.</summary>
    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>A good bought once and kept: its balance is 0 or 1.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }

        internal override int MaxBalance { get { return 1; } }
    }

    /// <summary>The game's money; not bought itself, filled by packs and Give.</summary>
    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    /// <summary>A pack that, once bought, gives its amount of the named currency.</summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        private readonly int currencyAmount;
        private readonly string currencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
            string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            this.currencyAmount = currencyAmount;
            this.currencyItemId = currencyItemId;
        }

        internal override void GiveOnPurchase()
        {
            StoreInfo.GetItemByItemId(currencyItemId).Give(currencyAmount);
        }
    }

    /// <summary>A named group of goods; the game only hands the store an empty array of these.</summary>
    public class VirtualCategory
    {
    }
}
