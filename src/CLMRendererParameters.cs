/*
 * Applies a serialized lightmap index to this object's Renderer and, when useIndexInChildren is
 * set, to every renderer under it. This also runs in edit mode. OnEnable caches the renderer and
 * pushes the stored index through the LightmapIndex setter.
 */
using UnityEngine;
[ExecuteInEditMode]
public class CLMRendererParameters : MonoBehaviour
{
    Renderer rend;

    [SerializeField]
    int lightmapIndex = -1;
    [SerializeField]
    bool useIndexInChildren;

    public int LightmapIndex 
    {
        get
        {
            // Reads the renderer's live value rather than the field, and returns -1 when there is
            // no renderer.
            return (rend != null) ? rend.lightmapIndex : -1;
        }
        set
        {
            // Clamps to the range -1 to 65535; for example, -5 becomes -1 and 70000 becomes 65535.
            lightmapIndex = Mathf.Clamp(value, -1, 65535);
            if (rend != null)
                rend.lightmapIndex = lightmapIndex;
            if(useIndexInChildren)
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                r.lightmapIndex = lightmapIndex;
            }
        }
    }

    protected virtual void OnEnable()
    {
        if (GetComponent<Renderer>() != null)
        {
            rend = GetComponent<Renderer>();
        }
        UpdateLightmap();
    }
    protected virtual void UpdateLightmap()
    {
        LightmapIndex = lightmapIndex;
    }
}
