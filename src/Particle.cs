/*
 * Activate shows the GameObject, sets the IsActive flag and hands lifeTime and Deactivate to a
 * coroutine helper; Deactivate clears the flag and hides the object.
 */
using UnityEngine;
using UnityEngine.Events;

public class Particle : MonoBehaviour
{
    protected bool active;
    [SerializeField]
    protected float lifeTime = 5f;

    public bool IsActive
    {
        get
        {
            return active;
        }
    }

    public virtual void Activate()
    {
        active = true;
        gameObject.SetActive(true);
        // This must follow SetActive(true), because Unity cannot start a coroutine on an inactive
        // GameObject; deactivating the object earlier also stops this coroutine.
        StartCoroutine(Coroutines.InvokeActionWithDelay(lifeTime, Deactivate));
    }

    public virtual void Deactivate()
    {
        active = false;
        gameObject.SetActive(false);
    }
}
