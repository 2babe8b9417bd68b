using Soomla.Store;
using UnityEngine;

namespace Soomla.Store.InAppStore
{
    public class StoreController : MonoBehaviour
    {
        #region Money management
        /// <summary>
        /// Return the player money
        /// </summary>
        public virtual int PlayerMoney
        {
            get
            {
                return PlayerPrefs.GetInt("Money");
            }
            private set
            {
                PlayerPrefs.SetInt("Money", Mathf.Clamp(value, 0, int.MaxValue));
            }
        }

        

        public event OnMoneyAmountChanged onMoneyAmountChanged;

        #endregion

        #region MonoBehaviour methods
        public static StoreController storeController;

        protected virtual void OnEnable()
        {
            storeController = this;
        }

        protected virtual void OnDisable()
        {
            storeController = null;
        }

        protected virtual void Start()
        {

        }
        #endregion

        #region Basic controller methods
        /// <summary>
        /// Checks if this purchase type is purchase with market, there is no market in Unity so any item purchased with this method should return error or does nothing
        /// This metodd was created for realising try again screen if there is no internet connection
        /// </summary>
        bool IsPurchaseWithMarket<T>(T item) where T : PurchasableVirtualItem
        {
            return item.PurchaseType.GetType().Equals(typeof(PurchaseWithMarket)) ? true : false;
        }


        public System.Action<string> OnTryBuyItemFailed = (s) => { };
        public virtual void TryBuyItem(StoreItem item)
        {
            try
            {
                if (IsPurchaseWithMarket<PurchasableVirtualItem>(StoreInfo.GetItemByItemId(item.PlayerPrefName) as PurchasableVirtualItem)
                    && Application.internetReachability == NetworkReachability.NotReachable)
                {
                    StoreControllerUI.storeControllerUI.ShowMessageWindow(new UIMessageWindow.MessageWindowArgs("NO INTERNET CONNECTION"));
                    return;
                }              
                

            }
            catch { }
           

            try
            {                
                (StoreInfo.GetItemByItemId(item.PlayerPrefName) as PurchasableVirtualItem).Buy("");                             
            }
            catch (System.Exception ex)
            {
                Debug.Log("UNITY/SOOMLA/STORE " + ex);
                StoreEvents.OnOperationFailed();//execute operation otherwise the soomla will be frozen
                
               
            }

        }
        #endregion

        #region Money management methods

        /// <summary>
        /// Take money
        /// </summary>
        public virtual void TakePlayerMoney(int value)
        {
            PlayerMoney -= value;
            if (onMoneyAmountChanged != null) onMoneyAmountChanged();
        }

        /// <summary>
        /// Give money
        /// </summary>
        public virtual void GivePlayerMoney(int value)
        {
            PlayerMoney += value;
            if (onMoneyAmountChanged != null) onMoneyAmountChanged();
        }

        /// <summary>
        /// If the player has enough money return true, otherwise false
        /// </summary>
        public virtual bool IsEnoughMoney(int cost)
        {
            return PlayerMoney >= cost ? true : false;
        }


        /// <summary>
        /// Get notification when the money amount has changed
        /// </summary>
        public delegate void OnMoneyAmountChanged();

        #endregion
    }

}
