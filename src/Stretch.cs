/*
 * Scales its transform toward targetScale through the StretchToTargetScale coroutine, optionally
 * on enable and optionally snapping to startScale first. StretchToBaseScale runs the same
 * coroutine back toward startScale, with the same speed and threshold.
 */
using UnityEngine;

public class Stretch : MonoBehaviour 
{
	[SerializeField]
	private bool stretchOnEnable;

	[SerializeField]
	private bool useStartScale;

	[SerializeField]
	private Vector3 startScale;
	[SerializeField]
	private Vector3 targetScale;

	[SerializeField]
	private float stretchSpeed = 2f;
	[SerializeField]
	private float stretchTreshold = 0.05f;

	void OnEnable()
	{
		if(stretchOnEnable)
		{
			ScretchToScale();
		}
	}

	public virtual void ScretchToScale()
	{
		if(useStartScale) transform.localScale = startScale;

		StartCoroutine(transform.StretchToTargetScale(targetScale,stretchSpeed,stretchTreshold));
	}

	public virtual void StretchToBaseScale()
	{
		StartCoroutine(transform.StretchToTargetScale(startScale,stretchSpeed,stretchTreshold));
	}
}
