/*
 * Bakes the chosen layers into a render texture and shows that image on a quad in their place.
 * Prerender renders only m_LayersToPrerender through this object's camera into a new texture,
 * sizes m_RedrawObject to the span that texture covers and maps the texture onto it. It then
 * restores the camera's target and mask. HideObjects and ShowObjects deactivate and reactivate the
 * objects in those layers, and Clear hides the quad.
 */
using UnityEngine;
using AdvancedInspector;

namespace RALRENOR.Framework
{
	public class CScenePrerender : MonoBehaviour 
	{
		public LayerMask m_LayersToPrerender;
		public RenderTexture m_RenderTexture;
		
		public Shader m_RedrawShader;
		Material _RedrawMaterial;
		
		public Transform m_RedrawObject;

		[Inspect]
		public void Prerender()
		{
			if (!SystemInfo.supportsRenderTextures)
			{
				return;
			}

			if (m_RedrawShader == null)
			{
				Debug.LogWarning ("CScenePrerender needs a Redraw Shader!");
				return;
			}

			RenderTexture oldRT = this.camera.targetTexture;
			int oldLayers = this.camera.cullingMask;
			
			int rtWidth = Screen.width;
			int rtHeight = Screen.height;
			
			// Portrait screens get a fixed 2048 by 1536 landscape texture, while landscape screens
			// use the screen size.
			if (rtWidth < rtHeight)
			{
				rtWidth = 2048;
				rtHeight = 1536;
			}
			
			// A texture from an earlier call gives back its memory before it is replaced.
			if (m_RenderTexture != null)
			{
				m_RenderTexture.Release();
			}
			m_RenderTexture = new RenderTexture(rtWidth,rtHeight,24);
			this.camera.targetTexture = m_RenderTexture;
			
			this.camera.cullingMask = m_LayersToPrerender.value;
			this.camera.Render();
			
			// The world-space span between the texture's corner pixels becomes the quad's scale. Z
			// is set to 1 so the depth scale stays at one.
			Vector3 min = this.camera.ScreenToWorldPoint(new Vector3(0,0,0));
			Vector3 max = this.camera.ScreenToWorldPoint(new Vector3(rtWidth,rtHeight,0));
			
			Vector3 redrawScale = max - min;
			redrawScale.z = 1f;
			
			m_RedrawObject.transform.localScale = redrawScale;
			MeshRenderer mr = m_RedrawObject.GetComponent<MeshRenderer>();
			
			if (_RedrawMaterial == null)
			{
				_RedrawMaterial = new Material(m_RedrawShader);
			}
			_RedrawMaterial.SetTexture("_MainTex" , m_RenderTexture);
			mr.material = _RedrawMaterial;
			mr.enabled = true;
			
			this.camera.targetTexture = oldRT;
			this.camera.cullingMask = oldLayers;
		}

		[Inspect]
		public void Clear()
		{
			MeshRenderer mr = m_RedrawObject.GetComponent<MeshRenderer>();
			mr.enabled = false;
		}

		GameObject[] _hidden;

		[Inspect]
		public void HideObjects()
		{
			if (!SystemInfo.supportsRenderTextures)
			{
				return;
			}

			_hidden = gameObject.FindObjectsInLayers(m_LayersToPrerender);
			for (int i = 0; i < _hidden.Length; i++)
			{
				_hidden[i].SetActive(false);
			}
		}

		[Inspect]
		public void ShowObjects()
		{
			if (_hidden != null)
			{
				for (int i = 0; i < _hidden.Length; i++)
				{
					_hidden[i].SetActive(true);
				}
				// Clearing the list makes a second ShowObjects call do nothing until HideObjects
				// runs again.
				_hidden = null;
			}
		}
		
		void Update () 
		{
		}
	}
	
}
