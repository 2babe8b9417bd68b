/*
 * Exposes the last awakened instance as a static, and logs and forwards show/hide requests to a
 * loading image.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameRealtimeLogs : MonoBehaviour {
	public static GameRealtimeLogs gameRealtimeLogs;

	void Awake () {
		gameRealtimeLogs = this;	
	}

	[SerializeField] UIImageOpacityFrequency loadingImage;

	void Start () {
		
	}

	public void ShowLoadingIcon(bool show){
		Debug.Log (this + " showing : " + show);
		loadingImage.Enable (show);
	}
}
