/*
 * Describes one item for sale whose name, preference key, price prefix, price, amount and preview
 * sprite are set in the Unity inspector and exposed read-only. Buying either goes straight to the
 * store controller or passes through the store UI controller first.
 */
using UnityEngine;

namespace Soomla.Store.InAppStore
{
    /*
     * class for definition of items for sale
    */
    public class StoreItem : Item
    {
        [SerializeField]
        private string name;

        [SerializeField]
        private string playerPrefName;

        [SerializeField]
        private string cost_prefix;

        [SerializeField]
        private double cost;

        [SerializeField]
        private int amount;

        [SerializeField]
        private Sprite preview;

        public string Name
        {
            get { return name; }
        }

        public string PlayerPrefName
        {
            get { return playerPrefName; }
        }
        public string CostPrefix
        {
            get { return cost_prefix; }
        }
        public double Cost
        {
            get { return cost; }
        }

        public int Amount
        {
            get { return amount; }
        }

        public Sprite Preview
        {
            get 
            {
                return preview;
            }
        }

        /// <summary>
        /// Subclasses can override both purchase paths; the base version passes this item to
        /// StoreController's single shared instance.
        /// </summary>
        public virtual void BuyThisItem()
        {
            StoreController.storeController.TryBuyItem(this);
        }

        public virtual void BuyThisItemWithinUI()
        {
            StoreControllerUI.storeControllerUI.ShowItemWindow(this);
        }
    }
}
