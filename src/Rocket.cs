/*
 * Flies a rocket straight along its own forward axis while bobbing its pitch around the launch
 * direction, and damages the player by two on contact. It calls Hit on player contact and, once
 * its lifetime runs out, on every Move after that.
 */
using UnityEngine;

public class Rocket : FlyingObject
{

    private Vector3 startDirection;

    [SerializeField]
    private float shakeSpeed = 6;

    [SerializeField]
    private float lifeTime = 5;

    [SerializeField]
    private float yOffset = .3f;

    protected override void Start()
    {
        base.Start();

        startDirection = transform.forward;
    }

    protected override void Move()
    {
        base.Move();

        lifeTime -= Time.deltaTime;
        if (lifeTime < 0) Hit();

        var desiredVel = Vector3.forward;
        desiredVel *= speed;

        Vector3 desiredDir = transform.forward;
        // The sine is remapped to 0..1, so y swings between startDirection.y - 0.3 and
        // startDirection.y + 0.3 with the default offset.
        desiredDir.y = startDirection.y + Mathf.Lerp(-yOffset, yOffset, Mathf.Sin(shakeSpeed * Time.time) / 2 + 0.5f);
        transform.forward = desiredDir;

        transform.Translate(desiredVel * Time.deltaTime, Space.Self);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            PlayerController.playerController.GetPlayer.Damage(2);
            Hit();
        }
    }

    public override void Hit()
    {
        base.Hit();
    }

}
