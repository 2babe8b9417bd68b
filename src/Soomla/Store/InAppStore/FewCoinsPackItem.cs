/*
 * Coin pack entry. After the base UI purchase step, it asks the store inventory to buy its item id
 * with an empty payload, and it logs any exception instead of passing it on.
 */
using UnityEngine;
using Soomla;

namespace Soomla.Store.InAppStore
{
    public class FewCoinsPackItem : StoreRealItem
    {
        public override void BuyThisItemWithinUI()
        {
            base.BuyThisItemWithinUI();
            try
            {
                StoreInventory.BuyItem(PlayerPrefName, "");
            }
            catch (System.Exception ex)
            {
                Debug.Log("SOOMLA/UNITY" + ex);
            }
        }

    }

}
