using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ColorPickerWindow : MonoBehaviour {
	
	Button button_Colors; 	//buttons for input and output
	[SerializeField]Color[] colorsPresets; //array with collors in spawner

	int colorId;	//id of chosedn color
	
	public UnityEvent onChangeColor; //customatizeble event
	
	public Color GetColor(){
		return colorsPresets [colorId];
	}
	
	void Start () {
		//accesing buttons
		button_Colors = GetComponentInChildren<Button> ();
		
		//setting up button_Color onclick action;
		button_Colors.onClick.AddListener (() => {ChangeColor(); });

		//ensuring OnChangeColorEvent not null
		if (onChangeColor == null) {
			onChangeColor = new UnityEvent();
		}
	}

	//method that changes object color
	public void ChangeColor(){
		colorId = (colorId += 1) > colorsPresets.Length - 1 ? 0 : colorId;
		button_Colors.GetComponent<Image> ().color = colorsPresets [colorId];
		
		//firing event
		if(onChangeColor != null){
			onChangeColor.Invoke();
		}
	}
}
