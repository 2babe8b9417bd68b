/*
 * Saves one customization choice as "objectIndex,variantId" in PlayerPrefs under
 * playerPrefSaveLoadName plus a fixed suffix and reapplies it on enable; colors are applied but
 * not saved here.
 */
using System;
using UnityEngine;

public class PlayerCustomization : MonoBehaviour 
{
	private const string customizationSave = "_CustomizationSave";
	
	[SerializeField]
	string playerPrefSaveLoadName;

	[SerializeField]
	private CustomObject.CustomizebleObject[] customizableObjects;

	public CustomObject.CustomizebleObject[] CustomizableObjects
	{
		get{return customizableObjects;}
	}

	protected virtual void OnEnable()
	{
		// A missing or malformed value parses to 0, so object 0 with variant 0 is applied; only
		// the first two fields are read.
		string[] strArr = PlayerPrefs.GetString(playerPrefSaveLoadName + customizationSave).Split(',');
		int[] ints = new int[2];
		for(int i = 0; i < strArr.Length && i < ints.Length; i++)
		{
			int.TryParse(strArr[i], out ints[i]);
		}
		ChangeCustomizableObject(CustomizableObjects[ints[0]], ints[1]);
	}

	public virtual void ChangeCustomizableObject(CustomObject.CustomizebleObject customizebleObject, int id)
	{
		customizebleObject.ChangeObject(id);

		// Found by reference; the last match wins, and an unknown object is saved as index 0,
		// overwriting the previous choice.
		int objectId = 0;
		for(int i = 0; i < CustomizableObjects.Length; i++)
		{
			if(customizebleObject == CustomizableObjects[i])
				objectId = i;
		}

		PlayerPrefs.SetString(playerPrefSaveLoadName + customizationSave, objectId.ToString()+ ','+ id);

	}

	public virtual void ChangeCustomizableObjectColor(CustomObject.CustomizebleObject customizableObject, Color color)
	{
		customizableObject.SetColor(color);
	}

}
