/*
 * Shield booster that blocks obstacles and shrinks with each hit. Use shows it at zero scale,
 * starts growing it toward scale 1, and makes the player unkillable for lifeTime seconds. Update
 * runs UpdateShield through the onUpdate delegate only between Use and Stop. Each collideObject
 * hit shrinks the target scale and sends Die to that object. After the third hit, or when the
 * timer runs out, the shield shrinks to nothing and Stop restores CanDie.
 */
using UnityEngine;

public class Shield : Booster
{

    int maxHitsAmount = 3;
    int hitCount = 0;
    float lifeTime = 10;
    float timer;
    Vector3 targetScale;

    OnUpdate onUpdate;
    protected override void OnTriggerEnter(Collider col)
    {
        base.OnTriggerEnter(col);
        if (col.CompareTag("collideObject"))
        {
            // The target scale goes 1 → 0.75 → 0.5625, and the third hit ends use.
            targetScale *= 0.75f;
            if (++hitCount >= maxHitsAmount)
            {
                use = false;
            }
            col.SendMessageUpwards("Die", SendMessageOptions.DontRequireReceiver);
        }
    }

    void Update()
    {
        if (onUpdate != null)
        {
            onUpdate();
        }
    }

    bool use = false;
    public void UpdateShield()
    {
        if (use && timer > 0)
        {
            isActive = true;
            timer -= Time.deltaTime;
            transform.localScale = Vector3.Lerp(transform.localScale, targetScale, 2 * Time.deltaTime);
        }
        else
        {

            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 4 * Time.deltaTime);
            // Stop is called once the scale is within 0.1 of zero, which also unhooks this update.
            if (Vector3.Distance(transform.localScale, Vector3.zero) < 0.1f)
            {
                Stop();
            }
        }
        // Keeps the shield facing world forward regardless of its parent's rotation.
        transform.forward = Vector3.forward;
    }

    public override void Use()
    {
        base.Use();
        gameObject.SetActive(true);
        GetComponent<Collider>().enabled = true;
        PlayerController.playerController.GetPlayer.CanDie = false;
        transform.localScale = Vector3.zero;
        use = true;
        timer = lifeTime;
        targetScale = new Vector3(1, 1, 1);
        // Stop removes this handler again; the pair keeps one subscription per use.
        onUpdate += UpdateShield;
    }

    public override void Stop()
    {
        base.Stop();
        PlayerController.playerController.GetPlayer.CanDie = true;
        GetComponent<Collider>().enabled = false;
        hitCount = 0;
        use = false;
        onUpdate -= UpdateShield;
        gameObject.SetActive(false);
    }

    delegate void OnUpdate();
}
