/*
 * Spins and fades a gear icon to show the bike's shift state. While the bike is Shifting, the gear
 * spins and a "hot" copy fades in. When the rider cannot shift yet, the gear dims to a quarter of
 * full opacity; otherwise it stays fully visible. The bike and rider are looked up once in Start
 * from the current player pawn, and Update hides the button when no bike was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearButton : MonoBehaviour
{
    [SerializeField] RectTransform gear;
    Image gearImage;

    [SerializeField] RectTransform gearHot;
    Image gearHotImage;

    float angVel;

    BasicBicycle bb;
    BikerPawn bp;

    void Start()
    {
        gearImage = gear.GetComponent<Image>();
        gearHotImage = gearHot.GetComponent<Image>();

        // The exact type is compared, so a subclass of BikerPawn does not match here.
        if(PlayerController.playerController.GetPlayer.GetType()== typeof(BikerPawn))
        {
            bb = (PlayerController.playerController.GetPlayer as BikerPawn).GetBike;
        }

        if (bb == null)
        {
            if(PlayerController.playerController.GetPlayer.GetType() == typeof(BikerPawn))
            {
                bb = (PlayerController.playerController.GetPlayer as BikerPawn).GetBike;
            }
            return;

        }
        bp = PlayerController.playerController.GetPlayer as BikerPawn;
    }

    void Update()
    {
        if (bb == null)
        {
            gameObject.SetActive(false);
            return;

        }
            Vector3 ang = transform.eulerAngles;
        float velDest = 0;
        float targetAlfa = 1;


        float targetHotAlfa = 0;
        if (bb.BikeState == BasicBicycle.BikeStates.Shifting)
        {
            velDest = -200;
            targetAlfa = 0;
            targetHotAlfa = 1;
        }
        else if (!bp.ReadyToShifting())
        {
            targetAlfa = 0.25f;
        }

        // The Lerp factor of deltaTime × 3 closes about 5% of the gap each frame at 60 fps, so the
        // spin ramps up and down smoothly instead of jumping.
        angVel = Mathf.Lerp(angVel, velDest, Time.deltaTime * 3);

        ang.x = 0;
        ang.y = 0;
        // angVel is added once per frame, with no deltaTime scaling, so it is measured in degrees
        // per frame.
        ang.z += angVel;
        transform.localEulerAngles = ang;


        Color col = gearImage.color;
        // Both alphas ease toward their targets with the same factor, so the plain gear and the
        // hot gear cross-fade over the same time.
        col.a = Mathf.Lerp(col.a, targetAlfa, Time.deltaTime * 3);
        gearImage.color = col;


        col = gearHotImage.color;
        col.a = Mathf.Lerp(col.a, targetHotAlfa, Time.deltaTime * 3);
        gearHotImage.color = col;

    }


}
