/*
 * Picks the mesh's material once at startup: the render-texture material when the device supports
 * render textures, otherwise the fallback material.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------
public class CMaterialShaderSwapper : MonoBehaviour
{
    private MeshRenderer m_pRenderer                    = null;
    public  Material     m_MaterialRTT                  = null;
    public  Material     m_MaterialNoRTT                = null;

    //------------------------------------------------------------------------------------
    void Start()
    {
        // A MeshRenderer must be on the same GameObject, because the result is used below without
        // a check.
        m_pRenderer = GetComponent<MeshRenderer>();
        if (SystemInfo.supportsRenderTextures)
        {
            m_pRenderer.material = m_MaterialRTT;
        }
        else
        {
            m_pRenderer.material = m_MaterialNoRTT;
        }		
    }

    //------------------------------------------------------------------------------------
    void Update()
    {
    }
}
