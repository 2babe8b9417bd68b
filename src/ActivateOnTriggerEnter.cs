/*
 * Turns on a set of scene objects and raises a UnityEvent when a collider enters this trigger. It
 * can react only to colliders whose tag is in a list. OnTriggerEnter does the filtering and
 * OnTrigger does the work, so OnTrigger can also be called directly or overridden.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Acivates game objects on collider enter
/// </summary>
public class ActivateOnTriggerEnter : MonoBehaviour {


    [SerializeField]
    protected GameObject[] Objects;

    public UnityEvent atTriggerEnterEvent;
    [SerializeField]
    private bool resetOnEnable = true;

    protected bool canSpawn = true;

    [SerializeField]
    private bool useTag = true;
    [SerializeField]
    private string[] tags = new string[] { "Player" };

    protected virtual void OnEnable() {

        if (resetOnEnable)
            canSpawn = true;
    }

    private void OnTriggerEnter(Collider col) {

        if (!useTag)
        {
            OnTrigger();
            return; 
        }

        // With useTag set and an empty tags array, nothing ever triggers. The break stops at the
        // first matching tag, so OnTrigger runs once per entry.
        for (int i = 0; i < tags.Length && useTag; i++) {

            if (col.CompareTag(tags[i])) {

                OnTrigger();

                break;
            }

        }
    }

    public virtual void OnTrigger() {

        foreach (GameObject o in Objects)
            o.SetActive(true);

        if (atTriggerEnterEvent != null)
            atTriggerEnterEvent.Invoke();
    }
}
