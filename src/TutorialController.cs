/*
 * Drives the tutorial screen's UI: a message text, a fading arrow and a skip button that appears
 * after a delay. Start schedules the skip button through Timer objects, which Update ticks each
 * frame, and makes player death reload level 6. Leaving through the button or through EndTutorial
 * clears the first-start flag and loads level 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

	public static TutorialController tutorialCtrl;

	[SerializeField] Text text_Message;
	[SerializeField] Image image_arrow;
	[SerializeField] Button skipButton;
	CanvasGroup skipButtonGroup;

	List<Timer> _timers = new List<Timer>();
	// Use this for initialization

	public void Start(){

		skipButtonGroup = skipButton.GetComponent<CanvasGroup> ();
		skipButton.enabled = false;
		skipButtonGroup.alpha = 0f;

		// When the 2-second timer fires, the button is enabled and a 1-second timer is added. That
		// timer's callback raises the group's alpha by deltaTime each time it runs.
		_timers.Add (new Timer(2f, delegate{
			skipButton.enabled = true;
			_timers.Add(new Timer(1f, null, delegate {
				skipButtonGroup.alpha += Time.deltaTime;
			}));
		}));
		skipButton.onClick.AddListener(LeaveTutorial);
		PlayerController.OnPlayerDeath playerKd = delegate {
			World.world.LoadLevel(6);
		};
		PlayerController.playerController.onPlayerDeath += playerKd;
	}

	void Update(){

		if (_timers != null) {
			// Count is re-read on every pass, so a timer added during a tick is ticked in the same
			// loop.
			for (int i = 0; i < _timers.Count; i++) {
				if(_timers[i] != null){
					Timers.TickTimer(_timers[i]);
				}
			}
		}
	}


	public void SetMessage(string message){
		text_Message.text = message;
	}

	public void ShowMessage(){

		text_Message.enabled = true;

	}
	public void HideMessage(){

		text_Message.enabled = false;
	}
	public void ShowAndHideMessage(float length){
		ShowMessage ();
		StartCoroutine (Coroutines.InvokeActionWithDelay (length, HideMessage));
	}
	public void ShowAndHideArrow(float length){
		ShowArrow ();
		StartCoroutine (Coroutines.InvokeActionWithDelay (length, HideArrow));
	}
	public void ShowArrow(){
		StartCoroutine (LerpImageColor (image_arrow, new Color (1f,1f,1f,1f), 0.5f));
	}
	public void HideArrow(){

		StartCoroutine (LerpImageColor (image_arrow, new Color (1f,1f,1f,0f), 0.5f));
	}


	public void SetArrowRotation(float angle){

		image_arrow.rectTransform.eulerAngles = new Vector3 (0f, 0f, angle);
	}

	IEnumerator LerpImageColor(Image image, Color targetColor, float speed){
		float t = 0f;
		// t grows by speed × deltaTime, and each frame blends from the current color, so the fade
		// eases out. With speed 0.5 and deltaTime 0.02, t rises 0.01 per frame, so the loop ends
		// after about 90 frames and then snaps to the target.
		while (t < 0.9f) {
			t += speed * Time.deltaTime;
			image.color = UnityEngine.Color.Lerp (image.color, targetColor, t);
			yield return new WaitForEndOfFrame ();
		}

		image.color = targetColor;
	}

	public void EndTutorial(){
		CameraSettings s = new CameraSettings ();
		s.target = null;
		s.Offset = new Vector3 (-9f, 2f, 0f);
		s.sideSpeed = 0f;
		s.vertSpeed = 0f;
		// A new target object fixed at the player's current location, with zero follow speeds,
		// holds the camera in place for the 4 seconds before leaving.
		Transform camTarg = new GameObject ("camTarg").transform;
		camTarg.position = PlayerController.playerController.GetPlayer.Location;
		s.target = camTarg;

		CameraFollow.playerCamera.settings = s;

		StartCoroutine (Coroutines.InvokeActionWithDelay (4f, LeaveTutorial));
	}

	public void LeaveTutorial(){
		GamePrefs.FirstStart = false;
		World.world.LoadLevel (1);
	}
}
