using Soomla;
using Soomla.Store;

namespace Soomla.Store.InAppStore
{
    /*
     * class for definition of items for sale for REAL money.
    */
    public class StoreRealItem : StoreItem
    {
        /// <summary>
        /// Neither override calls base, so these items skip StoreController purchase routing.
        /// </summary>
        public override void BuyThisItem()
        {
        }

        public override void BuyThisItemWithinUI()
        {
        }
    }
}
