/*
 * Animates a lightning strip by stepping its material's main texture offset by (xOffset, yOffset).
 * When useSharedMaterial is off, it works on this renderer's own material instance; when it is on,
 * it works on the assigned thunderMaterial, which every object using that material shares. With
 * useSpeed on, a countdown allows one step per speed seconds; otherwise the offset steps every
 * frame.
 */
using UnityEngine;

public class ThunderStrike : MonoBehaviour {

    [SerializeField] float xOffset = 0.125f;
    [SerializeField] float yOffset = 0.125f;

    LineRenderer lineRenderer;
    [SerializeField] Material thunderMaterial;

    [SerializeField] bool useSharedMaterial;
    [SerializeField] bool addRandomOffset;

    [SerializeField] bool useSpeed;
    [SerializeField] [Tooltip("Time for one frame")] float speed;
    float speed_brake;
    bool switchFrame;

    protected virtual void Start () {

        if(!useSharedMaterial) {
            lineRenderer = GetComponent<LineRenderer>();
            // Renderer.material returns a per-object copy, so the offsets set here do not affect
            // other renderers.
            thunderMaterial = GetComponent<Renderer>().material;
        }


        //Set random texture offset
        if(addRandomOffset) {

            // The integer Random.Range(1, 5) excludes 5 and yields 1 to 4, so with 0.125 and a
            // roll of 3 the start offset is 0.375.
            thunderMaterial.SetTextureOffset("_MainTex", new Vector2 (xOffset * Random.Range(1,5), yOffset * Random.Range(1, 5)));

        }

        switchFrame = true;


    }

    // Update is called once per frame

    protected virtual void Update () {

        if(useSpeed) {
            // The countdown starts at 0, so the first frame steps at once. For example, with speed
            // 0.1 and deltaTime 0.02 it then counts down for about five frames, giving one step
            // roughly every sixth frame.
            if (speed_brake > 0) {


                speed_brake -= Time.deltaTime;
                switchFrame = false;
            }
            else {
                speed_brake = speed;
                switchFrame = true;
            }
        }

        if(switchFrame) {

            //Scroll main texture
            thunderMaterial.SetTextureOffset("_MainTex", thunderMaterial.GetTextureOffset("_MainTex") + new Vector2(xOffset, yOffset));
        }
        
    }
}
