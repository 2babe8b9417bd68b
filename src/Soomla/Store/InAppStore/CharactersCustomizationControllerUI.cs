/*
 * Adds no members to StoreControllerUI; it exists only as a separate component type.
 */
using UnityEngine;
using Soomla.Store;
using Soomla.Store.InAppStore;

namespace Soomla.Store.InAppStore
{
    public class CharactersCustomizationControllerUI : StoreControllerUI {
    
    }
}
