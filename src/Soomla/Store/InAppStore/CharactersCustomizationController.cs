/*
 * Keeps one character model active at a time. The controller registers itself as a static instance
 * in Awake, and at Start it activates the model indexed by the saved "DefaultPawnIndex".
 * ShowCharacter hides the current model and activates the one the given item carries.
 */
using UnityEngine;

namespace Soomla.Store.InAppStore
{
    public class CharactersCustomizationController : StoreController {

        public static CharactersCustomizationController characterCustomizationController;
        GameObject currentCharacterSelection;

        [SerializeField] GameObject defaultCharacter;
        [SerializeField]  GameObject[] characters;

        void Awake()
        {
            characterCustomizationController = this;
        }
        protected override void Start()
        {
            // GetInt returns 0 when the key is missing, so the first model is the default; a saved
            // index outside the characters array throws.
            currentCharacterSelection = characters[PlayerPrefs.GetInt("DefaultPawnIndex")];
            currentCharacterSelection.SetActive(true);
        }
        
        public override void TryBuyItem(StoreItem item)
        {
            base.TryBuyItem(item);

        }

        public void ShowCharacter(CharacterItem item)
        {
            if (item == null)
                return;


            if(currentCharacterSelection != null)
            {
                currentCharacterSelection.SetActive(false);
            }                

            if (item.CharacterGameObject != null)
                item.CharacterGameObject.SetActive(true);

            // The reference is stored even when it is null, so the next call has nothing to hide.
            currentCharacterSelection = item.CharacterGameObject;
        }
    }
}
