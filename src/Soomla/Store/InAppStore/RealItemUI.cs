/*
 * Adds nothing to StoreItemUI; it gives real-money items a component type of their own.
 */
using UnityEngine;

namespace Soomla.Store.InAppStore
{
    public class RealItemUI : StoreItemUI
    {


    }

}
