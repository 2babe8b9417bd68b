/*
 * Connects panel controls to a PlayerCustomization: button j of holder i selects variant j of
 * customizable object i, and color window i, when present, recolors object i.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PlayerCustomizationPanelUI : MonoBehaviour 
{
    PlayerCustomization playerCustomization;

	[Serializable]
	class ItemsHolder
	{
		[SerializeField]
		public Button[] buttons;

		public Button[] Buttons
		{
			get{return buttons;}
		}
	}

	[SerializeField]
	private ItemsHolder[] itemsHolders;


	[SerializeField]
	private ColorPickerWindow[] colorWindows;


    public virtual void SetPlayerCustomization(PlayerCustomization customization)
    {
        playerCustomization = customization;

		for(int i = 0; i < itemsHolders.Length; i++)
		{
			// Per-iteration copies give each lambda its own indices; capturing i or j directly
			// would make every listener see the final loop values.
			int tempObjectId = i;
			for(int j = 0; j < itemsHolders[i].Buttons.Length; j++)
			{
				int tempId = j;
				// Listeners read the playerCustomization field at click time, and calling this
				// method again adds a second set of listeners.
				itemsHolders[tempObjectId].Buttons[j].onClick.AddListener(()=>
				{
					playerCustomization.ChangeCustomizableObject(playerCustomization.CustomizableObjects[tempObjectId], tempId);
				});
			}

			if(tempObjectId < colorWindows.Length && colorWindows[tempObjectId] != null)
			{
				colorWindows[tempObjectId].onChangeColor.AddListener(()=>
				{
					playerCustomization.ChangeCustomizableObjectColor(playerCustomization.CustomizableObjects[tempObjectId], colorWindows[tempObjectId].GetColor());
				});
			}
		}
    }
}
