/*
 * Gives flying objects a per-frame Move hook driven by Update, and makes any collision or shot
 * kill them. A shot also asks the player to try a random booster and records the target before Die
 * runs.
 */
using UnityEngine;

public class FlyingObject : CollidingObject
{
    [SerializeField]
    protected float speed;

    protected virtual void Start()
    {

    }

    public virtual void BeginAction()
    {

    }

    public virtual void GotShot(int damage = 1)
    {
        Debug.Log(name + " got shot");

        PlayerController.playerController.GetPlayer.TryUseRandomBooster();
        PlayerController.playerController.GetPlayer.ShotTarget(gameObject);

        Die();
    }

    protected virtual void Update()
    {
        Move();
    }

    protected virtual void Move()
    {
    }

    public override void Hit()
    {
        base.Hit();
        Die();
    }

    public override void Die()
    {
        base.Die();
    }
}
