/*
 * Map segment that, when the player enters its trigger, registers itself as MapSpawner's current
 * block and asks for a random block to be attached. It then disables its own collider so this
 * happens once per activation. Activate re-enables the collider and the object, and Deactivate
 * hides it.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    protected bool active;

    public bool IsActive
    {
        get
        {
            return active;
        }
    }

    void Start()
    {

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            MapSpawner.mapSpawner.PlayerBlock = this;
            MapSpawner.mapSpawner.GetAndAttachRandomBlock();
            // Without this, staying in or re-entering the trigger would spawn further blocks.
            GetComponent<Collider>().enabled = false;
        }
    }

    public virtual void Activate()
    {
        active = true;
        GetComponent<Collider>().enabled = true;
        gameObject.SetActive(true);
    }

    public virtual void Deactivate()
    {
        active = false;
        gameObject.SetActive(false);
    }
}
