/*
 * Keeps a static reference to the most recently awakened instance and exposes its serialized fade
 * helper. The helper's coroutine tints a UI image from one color toward another each frame until
 * its progress value reaches one.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class CameraImageEffects : MonoBehaviour {

	public static CameraImageEffects cameraImageEffects;
	[SerializeField] private CameraFade cameraFade;

	private void Awake () {
		cameraImageEffects = this;
	}

	public CameraFade Fade {
		get {
			return cameraFade;
		}
	}

	#region Fade Class
	[Serializable]
	public class CameraFade {

		[SerializeField] private Image fadePlane;
		private Color m_currentColor = Color.white, m_targetColor;

		public IEnumerator exec_FadeToColor ( Color fromColor, Color targetColor, float speed ) {

			float t = 0.0f;

			m_currentColor = fromColor;
			m_targetColor = targetColor;

			// Assign image
			if ( fadePlane == null ) {
				// The lookup by object name runs only when no image is assigned, and later calls
				// reuse the image it finds.
				fadePlane = GameObject.Find( "UIFadePanel" ).GetComponent< Image > ();
			}

			while ( t < 1.0f ) {

				// Unscaled time, so at speed 1 the fade ends after about one second of real time,
				// paused or not.
				t += Time.unscaledDeltaTime * speed;
				// This blends from the already blended color rather than from fromColor, with a
				// growing t, so the color closes in faster than linearly and lands exactly on the
				// target once t reaches 1.
				m_currentColor = Color.Lerp ( m_currentColor, m_targetColor, t );
				fadePlane.color = m_currentColor;
				yield return new WaitForEndOfFrame ();
			}
		}

	}
	#endregion
}
