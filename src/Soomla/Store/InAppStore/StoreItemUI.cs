/*
 * Fills a shop entry's name, cost and preview widgets from an assigned StoreItem once at Start,
 * skipping any widget left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Soomla.Store.InAppStore
{
    public class StoreItemUI : MonoBehaviour
    {
        [SerializeField]
        protected StoreItem item;
        [SerializeField]
        protected Text itemNameText;
        [SerializeField]
        protected Text itemCostText;
        [SerializeField]
        protected Image itemPreview;

        /// <summary>
        /// With no item assigned nothing is filled. Cost is the prefix plus double.ToString() under
        /// the current culture, e.g. "$" and 4.99 give "$4.99".
        /// </summary>
        protected virtual void Start()
        {
            if (item == null)
            {
                return;
            }
            if (itemNameText != null)
            {
                itemNameText.text = item.Name;
            }
            if (itemCostText != null)
            {
                itemCostText.text = item.CostPrefix + item.Cost.ToString();
            }
            if (itemPreview != null)
            {
                itemPreview.sprite = item.Preview;
            }
        }

        /// <summary>
        /// A call made before Start is replaced by Start's text when an item is assigned.
        /// </summary>
        public virtual void SetCostText(string text)
        {
            if (itemCostText != null)
            {
                itemCostText.text = text;
            }
        }
    }
}
