/*
 * Builds a LightmapData array from textures, using each texture as both the near and the far
 * lightmap. It installs the array into LightmapSettings on Awake, in edit mode as well.
 * SetLightmapData resizes the internal array while keeping the entries it already has.
 */
using UnityEngine;
[ExecuteInEditMode]
public class CLMWorld : MonoBehaviour {

	LightmapData[] lightmapData;

	public Texture2D[] textures;

	int lightmapSize;

	public int LightmapSize {
		get {
			return lightmapData == null ? 0 : lightmapData.Length;
		}
	}
	public void SetLightmapData (int size)
	{
		LightmapData[] oldData;
		if (lightmapData != null) {
			oldData = lightmapData;
		} else {
			oldData = new LightmapData[size];
		}
		lightmapData = new LightmapData[size];
		// Copies up to the shorter length. Growing from 2 to 4 keeps two entries and leaves two
		// nulls, while shrinking from 4 to 2 keeps the first two. With no earlier array, every
		// slot gets a new LightmapData.
		for (int i = 0; i < oldData.Length && i < lightmapData.Length; i++) {
			if (oldData [i] == null) {
				oldData [i] = new LightmapData ();
			}
			lightmapData [i] = oldData [i];
		}
	}
    private void Awake()
    {
        Assign();
    }
    public LightmapData[] GetLightmapData ()
	{
		return lightmapData;
	}
	public void Assign ()
	{
		// Non-directional mode uses a single lightmap per entry, which matches setting near and
		// far to the same texture.
		LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
		if (textures != null) {
			lightmapData = new LightmapData[textures.Length];
			for (int i = 0; i < lightmapData.Length; i++) {
				lightmapData [i] = new LightmapData ();
				lightmapData [i].lightmapNear = textures [i];
				lightmapData [i].lightmapFar = textures [i];
			}
			// Runs only when textures is non-null; otherwise LightmapSettings is left unchanged.
			LightmapSettings.lightmaps = lightmapData;
		}
	}
}
