/*
 * Static catalogue of the store, supplied through IStoreAssets. It defines one coin currency,
 * three real-money coin packs, three consumable boosters bought with coins, and two lifetime
 * characters: one costs zero coins and one is sold through the market. The Get methods wrap these
 * static instances in new arrays. Store items look goods up by their PlayerPrefName, so those
 * names must equal the item ids given here.
 */
using UnityEngine;
using Soomla.Store;

namespace Soomla.Store.InAppStore
{
    public class StoreAssets : IStoreAssets
    {
        #region Real Money Pack Purchase ID's
        /// <summary>
        /// Id's for real money purchases
        /// </summary>
        public static string coins_pack_poor_id = "500_coins";
        public static string coins_pack_medium_id = "2000_coins";
        public static string coins_pack_rich_id = "5000_coins";

        /// <summary>
        /// This is the market product id for BEAR; BEAR's own virtual item id is a different
        /// string.
        /// </summary>
        public static string bear_character_id = "character_bear";

        #endregion

        #region Virtual currency
        /// <summary>
        /// The arguments are name, description and item id. The packs and goods below read
        /// COINS_CURRENCY.ItemId, and static initializers run in textual order, so this field must
        /// stay above them or it would still be null when they run.
        /// </summary>
        public static VirtualCurrency COINS_CURRENCY = new VirtualCurrency("COINS", "GAME CURRENCY", "COINS");



        /// <summary>
        /// Buying this pack through the market at 0.99 adds 500 to the COINS balance. MEDIUM and
        /// RICH follow the same pattern, with 2000 coins at 1.99 and 5000 coins at 4.99.
        /// </summary>
        public static VirtualCurrencyPack COINS_CURRENCY_PACK_POOR = new VirtualCurrencyPack(
                    "SMALL COINS PACK",                              // name
                    "500 COINS",                                       // description
                    "500 COINS",                                         // item id
                    500,
                    COINS_CURRENCY.ItemId,
                    new PurchaseWithMarket(coins_pack_poor_id, 0.99));

        public static VirtualCurrencyPack COINS_CURRENCY_PACK_MEDIUM = new VirtualCurrencyPack(
                    "BIG COINS PACK",                              // name
                    "2000 COINS",                                       // description
                    "2000 COINS",                                         // item id
                    2000,
                    COINS_CURRENCY.ItemId,
                    new PurchaseWithMarket(coins_pack_medium_id, 1.99));

        public static VirtualCurrencyPack COINS_CURRENCY_PACK_RICH = new VirtualCurrencyPack(
                    "RICH COINS PACK",                              // name
                    "5000 COINS",                                       // description
                    "5000 COINS",                                         // item id
                    5000,
                    COINS_CURRENCY.ItemId,
                    new PurchaseWithMarket(coins_pack_rich_id, 4.99));
        #endregion

        #region Single use items
        /// <summary>
        /// Each purchase costs 100 COINS through PurchaseWithVirtualItem. DRAGON costs 1000 and
        /// TRANSFORMER costs 2000.
        /// </summary>
        public static SingleUseVG SHIELD = new SingleUseVG(
            "SHIELD",                                                   // name
            "VIRTUAL SINGLE USE SHIELD BOOSTER",                        // description
            "VIRTUAL_SHIELD",                                           // item id
            new PurchaseWithVirtualItem(COINS_CURRENCY.ItemId, 100));     //purchase with virtual coins

        public static SingleUseVG DRAGON = new SingleUseVG(
            "DRAGON",                                                    // name
            "VIRTUAL SIGNLE USE DRAGON BOOSTER",                         // description
            "VIRTUAL_DRAGON",                                         // item id
            new PurchaseWithVirtualItem(COINS_CURRENCY.ItemId, 1000));     //purchase with virtual coins

        public static SingleUseVG TRANSFORMER = new SingleUseVG(
            "TRANSFORMER",                                                  // name
            "VIRTUAL SINGLE USE TRANSFORMER",                       // description
            "VIRTUAL_TRANSFORMER",                                        // item id
            new PurchaseWithVirtualItem(COINS_CURRENCY.ItemId, 2000));    //purchase with virtual coins
        #endregion

        #region Characters
        /// <summary>
        /// A lifetime good priced at 0 coins, so buying it succeeds even with an empty balance.
        /// </summary>
        public static VirtualGood BIKER = new LifetimeVG(
        "BIKER",                                                  // name
        "BIKER CHARACTER",                                       // description
        "CHARACTER_BIKER",                                         // item id
            new PurchaseWithVirtualItem(COINS_CURRENCY.ItemId, 0)); //purchase with virtual coins

        /// <summary>
        /// Sold for real money under the market id bear_character_id, at a price of 0.99.
        /// </summary>
        public static VirtualGood BEAR = new LifetimeVG(
        "BEAR",                                                  // name
        "BEAR CHARACTER",                                       // description
        "CHARACTER BEAR",                                         // item id         
        new PurchaseWithMarket(bear_character_id, 0.99));
        #endregion

        /** IStoreAssets Implementation **/

        public int GetVersion()
        {
            return 11;
        }

        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[] { COINS_CURRENCY };
        }

        public VirtualGood[] GetGoods()
        {
            // BEAR and BIKER are supplied in this goods array, not through GetLifeTimeVGs.
            return new VirtualGood[] { SHIELD, DRAGON , TRANSFORMER, BEAR, BIKER};
        }

        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[] { COINS_CURRENCY_PACK_POOR , COINS_CURRENCY_PACK_MEDIUM , COINS_CURRENCY_PACK_RICH };
        }

        public VirtualCategory[] GetCategories()
        {
            // Empty arrays are returned instead of null, so code iterating them simply sees no
            // entries.
            return new VirtualCategory[] { };
        }

        public LifetimeVG[] GetLifeTimeVGs()
        {
            return new LifetimeVG[] { };
        }
    }
}
