/*
 * Scrolls a background tile along local x by speed per second while x stays above xFinishPosition.
 * Once x reaches or passes that point, it puts the tile back at xStartPosition so the tiles loop.
 */
using UnityEngine;

public class BGTile : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private float xStartPosition;
    [SerializeField]
    private float xFinishPosition;

    RectTransform rectTrans;

    // Use this for initialization
    void Start()
    {
        rectTrans = GetComponent<RectTransform>();
    }

    // Update is called once per frame

    void Update()
    {


        Vector3 pos = transform.localPosition;
        if (pos.x > xFinishPosition)
            pos.x += speed * Time.deltaTime;
        else
            pos.x = xStartPosition;

        transform.localPosition = pos;
    }
}
