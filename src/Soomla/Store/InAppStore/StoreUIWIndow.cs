/*
 * Confirmation dialog for a store purchase: InitWindow loads a StoreItem from StoreWindowArgs into
 * the preview and the question text, then shows the window, and Buy asks StoreController to buy
 * that item.
 */
using UnityEngine;

namespace Soomla.Store.InAppStore
{
    public class StoreUIWIndow : UIWindow
    {
        [SerializeField]
        protected UnityEngine.UI.Button accept;

        [SerializeField]
        protected UnityEngine.UI.Button decline;

        [SerializeField]
        protected UnityEngine.UI.Image itemPreview;

        [SerializeField]
        protected UnityEngine.UI.Text windowDialogText;

        /// <summary>
        /// Set only by InitWindow, so Buy acts on whatever item the window was last opened with.
        /// </summary>
        protected StoreItem currentItem;

        public class StoreWindowArgs : WindowArgs
        {
            public StoreItem Item;
            public Sprite ItemPreview;
            public StoreWindowArgs(StoreItem item, Sprite preview)
            {
                this.Item = item;
                ItemPreview = preview;
            }
        }

        public override void InitWindow(UIWindow.WindowArgs args)
        {
            // Other argument types return early, leaving the window hidden or unchanged.
            if (!(args is StoreUIWIndow.StoreWindowArgs))
            {
                return;
            }
            StoreUIWIndow.StoreWindowArgs a = args as StoreUIWIndow.StoreWindowArgs;
            currentItem = a.Item;
            itemPreview.sprite = currentItem.Preview;
            // E.g. name Gold and cost 4.99 give "Buy Gold for 4.99?", with no cost prefix.
            windowDialogText.text = "Buy " + currentItem.Name + " for " + currentItem.Cost.ToString() + "?";
            base.InitWindow(args);
        }

        public virtual void Buy()
        {
            StoreController.storeController.TryBuyItem(currentItem);
        }
    }
}
