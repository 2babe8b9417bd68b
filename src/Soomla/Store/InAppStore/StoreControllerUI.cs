/*
 * Forwards store UI requests to three window components set in the Inspector. ShowItemWindow and
 * ShowSelectionWindow both wrap the item and its Preview in StoreUIWIndow.StoreWindowArgs, and
 * ShowMessageWindow passes the caller's args through unchanged. Callers reach the controller
 * through storeControllerUI, which holds it only while it is enabled.
 */
using UnityEngine;

namespace Soomla.Store.InAppStore
{
    /// <summary>
    /// Opens the store's windows: the buy window, the character selection window and messages.
    /// </summary>
    public class StoreControllerUI : MonoBehaviour
    {
        public static StoreControllerUI storeControllerUI;

        [SerializeField]
        private StoreUIWIndow itemWindow;

        [SerializeField]
        private SelectCharacterUIWindow selectionWindow;

        [SerializeField]
        private UIMessageWindow messageWindow;

        protected virtual void OnEnable()
        {
            storeControllerUI = this;
        }

        protected virtual void OnDisable()
        {
            // With two enabled instances the field holds the one enabled last, and disabling
            // either one sets it to null.
            storeControllerUI = null;
        }

        public void ShowItemWindow(StoreItem item)
        {
            itemWindow.InitWindow(new StoreUIWIndow.StoreWindowArgs(item, item.Preview));
        }

        public void ShowSelectionWindow(StoreItem item)
        {
            selectionWindow.InitWindow(new StoreUIWIndow.StoreWindowArgs(item, item.Preview));
        }

        public void ShowMessageWindow(UIMessageWindow.MessageWindowArgs args)
        {
            messageWindow.InitWindow(args);
        }
    }
}
