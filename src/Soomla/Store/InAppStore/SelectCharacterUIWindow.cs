/*
 * Confirmation dialog for switching to a character the player already owns. InitWindow takes the
 * item from StoreWindowArgs and fills in the preview image and the prompt. Buy saves the
 * character's load index and shows that character through the active store controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Soomla.Store.InAppStore
{
    public class SelectCharacterUIWindow : StoreUIWIndow
    {
        public override void InitWindow(WindowArgs args)
        {
            StoreWindowArgs iargs;
            try
            {
                // Any other WindowArgs type makes this cast throw, and the window is then left
                // unchanged and inactive.
                iargs = (StoreWindowArgs)args; // Get arguments in typeable form
            }
            catch (System.InvalidCastException)
            {
                return;
            }

            currentItem = iargs.Item;

            itemPreview.sprite = currentItem.Preview;
            windowDialogText.text = "Select " + currentItem.Name + " ?";

            gameObject.SetActive(true);
        }

        public override void Buy()
        {

            try
            {
                CharacterItem item = (CharacterItem)currentItem;

                // This is the key CharactersCustomizationController reads in Start, so the choice
                // also applies on the next load.
                PlayerPrefs.SetInt("DefaultPawnIndex", item.CharacterLoadIndex);

                (CharactersCustomizationController.storeController as CharactersCustomizationController).ShowCharacter(item);
            }
            catch(System.InvalidCastException ex)
            {
                Debug.Log(ex.Message);
            }
        }


    }
}
