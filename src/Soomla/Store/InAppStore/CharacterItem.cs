/*
 * Store entry for a playable character. On Start it labels itself "bought" when its goods balance
 * is above zero. BuyOrSet opens the selection window for a character already owned. Otherwise it
 * opens the buy window and subscribes to balance changes, so that when this character's balance
 * changes the label is refreshed and the character is shown through the customization controller.
 * The subscription is removed in OnDisable.
 */
using UnityEngine;

namespace Soomla.Store.InAppStore
{
    public class CharacterItem : StoreItem
    {

        [SerializeField] StoreItemUI ui_Item;
        [SerializeField] GameObject characterGO;
        [SerializeField] int characterLoadIndex;

        public int CharacterLoadIndex { get { return characterLoadIndex; } }

        public override void BuyThisItemWithinUI()
        {
            base.BuyThisItemWithinUI();

        }

        public GameObject CharacterGameObject { get { return characterGO; } }

        // Use this for initialization
        void Start()
        {
            // This replaces the serialized ui_Item reference with the StoreItemUI component found
            // on this same object.
            ui_Item = GetComponent<StoreItemUI>();
            SetCostTextAuto();
        }

        public void SetCostTextAuto()
        {
            // PlayerPrefName doubles as the store item id, so it must match an id registered in
            // the store assets.
            VirtualItem vi = StoreInfo.GetItemByItemId(PlayerPrefName);
            if (vi.GetBalance() > 0)
            {
                ui_Item.SetCostText("bought");

            }
        }
        /// <summary>
        /// Buys this item or set as current
        /// </summary>
        public void BuyOrSet()
        {
            try
            {
                VirtualItem vi = StoreInfo.GetItemByItemId(PlayerPrefName);

                if (vi.GetBalance() > 0)
                {
                    StoreControllerUI.storeControllerUI.ShowSelectionWindow(this);
                    return;
                }
            }
            catch(System.Exception ex)
            {
                // Any lookup failure is logged and control falls through to the buy window.
                Debug.Log("UNITY/SOOMLA" + ex);
            }
                                               

            StoreControllerUI.storeControllerUI.ShowItemWindow(this);
            // The handler is added on every call that reaches this point, so repeated calls before
            // OnDisable attach it more than once.
            StoreEvents.OnGoodBalanceChanged += OnBalanceChanged;
        }

        void OnBalanceChanged(VirtualGood vg, int a, int b)
        {
            try
            {
                // The cast to LifetimeVG throws for other item kinds, and that exception is
                // swallowed by the empty catch, so those items never refresh here.
                if (vg.Equals((LifetimeVG)StoreInfo.GetItemByItemId(PlayerPrefName)))
                {
                    SetCostTextAuto();

                    CharactersCustomizationController.characterCustomizationController.ShowCharacter(this);



                }
            }
            catch
            {

            }
        }

        protected void OnDisable()
        {
            StoreEvents.OnGoodBalanceChanged -= OnBalanceChanged;
        }
    }
}
