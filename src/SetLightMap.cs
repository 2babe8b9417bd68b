/*
 * On Awake, sets lightMap as the _LightMap texture on each material slot whose shader is listed,
 * writing the per-renderer material instance back into sharedMaterials. It does nothing when
 * lightMap is unset.
 */
using UnityEngine;

public class SetLightMap : MonoBehaviour 
{
	[SerializeField]
	private Shader[] shaders;
	[SerializeField]
	private Texture2D lightMap;

	// Use this for initialization
	private void Awake () 
	{
		if(lightMap != null)
		{
			Renderer renderer = gameObject.GetComponent<Renderer>();
			for(int i = 0; i < renderer.sharedMaterials.Length; i++)
			{
				foreach(var shader in shaders)
				{
					if(renderer.sharedMaterials[i].shader == shader)
					{
						var tempMat = renderer.sharedMaterials;

						renderer.materials[i].SetTexture("_LightMap",lightMap);
						tempMat[i] = renderer.materials[i];

						renderer.sharedMaterials = tempMat;
					}
				}
			}			

		}
	}

}
