/*
 * A base for camera effects that turns itself off at start when the platform or its shader is
 * unsupported. It builds one hidden material from the shader on first access.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	[RequireComponent ( typeof ( Camera ) )]
	[AddComponentMenu ( "" )]
	public class ImageEffectBase : MonoBehaviour {
		public Shader shader;

		private Material m_Material;

		protected virtual void Start () {
			if ( !SystemInfo.supportsImageEffects ) {
				enabled = false;
				return;
			}

			if ( !shader || !shader.isSupported )
				enabled = false;
		}

		protected Material material {
			get {
				if ( m_Material == null ) {
					m_Material = new Material ( shader );
					m_Material.hideFlags = HideFlags.HideAndDontSave;
				}
				return m_Material;
			}
		}

		protected virtual void OnDisable () {
			if ( m_Material ) {
				// HideAndDontSave objects are not cleaned up with the scene, so the material is
				// destroyed explicitly here.
				DestroyImmediate ( m_Material );
			}
		}
	}
}
