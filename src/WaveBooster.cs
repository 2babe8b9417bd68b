/*
 * Booster that carries the player pawn above the ground for m_Length seconds. Each physics step it
 * raycasts down from 30 units above the pawn against m_layerMask and eases the rigidbody toward a
 * point m_HeightOffset above the hit. It also forces a fixed z velocity and keeps the pawn
 * upright. Animator triggers "Up" and "Down" frame the ride, and CanDie stays false until one
 * second after it ends.
 */
using UnityEngine;
using System.Collections;

public class WaveBooster : Booster
{  

    PlayerPawn m_playerPawn;

    [SerializeField] LayerMask m_layerMask;

    [SerializeField] float m_HeightOffset = 13;
    [SerializeField] float m_Length = 10;
    [SerializeField] float m_WaveSpeed = 20;

    Animator m_animator;

    public PlayerPawn SetPlayerPawn 
    { 
        set
        {
            m_playerPawn = value;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Use()
    {
        base.Use();
        gameObject.SetActive(true);
        // The player and animator are looked up on the first Use, unless SetPlayerPawn has already
        // supplied the pawn.
        if(m_animator == null || m_playerPawn == null)
        {
            m_playerPawn = PlayerController.playerController.GetPlayer;
            m_animator = GetComponent<Animator>();
        }
        StartCoroutine(HoldOnHeight());
    }

    IEnumerator HoldOnHeight()
    {
        m_animator.SetTrigger("Up");
        m_playerPawn.CanDie = false;

        float timer = m_Length;
        while (timer > 0)
        {
            
            Vector3 targetPos = m_playerPawn.Location;
            RaycastHit hit;
            if (Physics.Raycast(m_playerPawn.Location + new Vector3(0, 30, 0), Vector3.down, out hit, Mathf.Infinity, m_layerMask))
            {
                // If the ray hits nothing, targetPos keeps the pawn's current height.
                targetPos.y = hit.point.y + m_HeightOffset;
            }

            // Each step moves a deltaTime fraction of the remaining distance, so the height is
            // reached gradually.
            m_playerPawn.PawnRigidbody.position = Vector3.Lerp(m_playerPawn.PawnRigidbody.position, targetPos, Time.deltaTime);
            // Velocity is overwritten each step, leaving only forward motion, for example 20 units
            // per second along z.
            m_playerPawn.PawnRigidbody.velocity = new Vector3(0, 0, m_WaveSpeed);
            m_playerPawn.transform.up = Vector3.up;

            timer -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        m_animator.SetTrigger("Down");

        // The pawn stays unkillable for one more second after the "Down" trigger before the
        // booster hides.
        yield return new WaitForSeconds(1);
        m_playerPawn.CanDie = true;
        gameObject.SetActive(false);
    }

    public override void Stop()
    {
        base.Stop();      
    }

    public void WaveDone()
    {
        
    }
}
