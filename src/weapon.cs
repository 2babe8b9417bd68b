/*
 * Gun component that builds a pool of 30 inactive ammo objects from a prefab at Start and fires
 * one per Fire call. Fire locks the weapon, a coroutine picks the first pooled round that is not
 * alive, waits shootDelay, then Shoot places it at the muzzle, plays effects and starts a reload
 * timer that unlocks firing after ReloadTime.
 */
using UnityEngine;
using System.Collections;

public class Weapon : MonoBehaviour
{

    protected const int AmmoPoolSize = 30;

    [SerializeField]
    private Ammo BulletsType;
    [SerializeField]
    protected Transform MuzzlePoint;
    protected Ammo[] ammoPool = new Ammo[AmmoPoolSize];
    private bool reloaded;
    private bool reloading;
    [SerializeField]
    private float ReloadTime = 0.1f;
    private float shootDelay = 0.05f;

    [SerializeField]
    private ParticleSystem fire_PS;

    [SerializeField]
    [Header("Audio")]
    private AudioSource shootAudio;

    protected Vector3 MuzzleDirection
    {
        get { return MuzzlePoint.forward; }
    }

    protected Vector3 MuzzlePosition
    {
        get { return MuzzlePoint.position; }
    }

    protected float SetReloadTime
    {
        set { ReloadTime = value; }
    }

    public bool isReloaded
    {
        get { return reloaded; }
    }

    protected virtual void Start()
    {
        reloaded = true;
        reloading = false;

        // Pool objects are parented to a new scene object named after the prefab, e.g.
        // Bullet_Pool.
        GameObject container = new GameObject();
        container.name = BulletsType.gameObject.name + "_Pool";

        for(int i = 0; i < ammoPool.Length; i++)
        {
            ammoPool[i] = (GameObject.Instantiate(BulletsType.gameObject, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<Ammo>();
            ammoPool[i].gameObject.SetActive(false);
            ammoPool[i].transform.parent = container.transform;
        }
    }

    public virtual void Fire()
    {
        // Blocks overlapping shots until exec_Reload sets reloaded again.
        if (!reloaded || reloading)
        {
            return;
        }

        // Cleared here, before the coroutine's waits, so repeated Fire calls in the same frame
        // return early.
        reloaded = false;
        StartCoroutine(FindFreeBullet());
    }

    public virtual IEnumerator FindFreeBullet()
    {
        // killing FPS drop when shooting
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < AmmoPoolSize; i++ )
        {
            // Takes only the first free round; break stops the scan after one shot.
            if (!ammoPool[i].IsAlive)
            {
                yield return new WaitForSeconds(shootDelay);
                Shoot(ammoPool[i]);
                break;
            } 
        }
    }

    public virtual void Shoot(Ammo ammo)
    {
        if (fire_PS != null)
        {
            fire_PS.Play();
        }
        ammo.gameObject.SetActive(true);
        ammo.transform.position = MuzzlePoint.position;
        ammo.transform.forward = MuzzlePoint.forward;
        ammo.Activate();
        if (shootAudio != null)
        {
            shootAudio.Play(); 
        }

        Reload();
    }

    public virtual void Reload()
    {
        StartCoroutine(exec_Reload());
    }

    private IEnumerator exec_Reload()
    {
        float timer = 0f;
        reloading = true;
        reloaded = false;
        // Counts frame time until ReloadTime passes; at 0.1 seconds and about 60 frames per second
        // that is roughly six frames.
        while (timer < ReloadTime)
        {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        reloading = false;
        reloaded = true;
    }
}
