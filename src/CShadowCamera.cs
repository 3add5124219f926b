/*
 * Drives a camera that renders the scene from a light's point of view with a replacement shader,
 * and shares that view with every shader. Start finds the light and installs the shader, or
 * deactivates the whole object when render textures are unsupported. After that, Update moves the
 * camera onto the light each frame and writes the light-space and projection matrices as shader
 * globals.
 */
using UnityEngine;

public class CShadowCamera : MonoBehaviour
{
    public  Material m_Mtl              = null;
    public  Shader   m_ShadowShader     = null;
    private Camera   m_Camera           = null;
    public  Light    m_Light            = null;

    // Use this for initialization
    void Start()
    {
       
        m_Camera = GetComponent<Camera>();

        if ( m_Light == null )
        {
            GameObject lightObj = GameObject.Find("Shadow Light");
            if (lightObj)
                m_Light = lightObj.GetComponent<Light>();
        }


        bool rtt = true;

        if ( !SystemInfo.supportsRenderTextures )
            rtt = false;

        if (rtt)
        {
            // A material's shader takes precedence over a directly assigned shader.
            if (m_Mtl)
                m_ShadowShader = m_Mtl.shader;

            if (m_ShadowShader != null && m_Camera != null)
                m_Camera.SetReplacementShader(m_ShadowShader, "RenderType");
        }
        else
        {
            // Disable the shadow camera if it doesn't support render textures
            gameObject.SetActive(false);
        }
    }
        
    // Update is called once per frame
    void Update()
    {
        if (m_Light != null && m_Camera != null)
        {
            m_Camera.transform.rotation = m_Light.transform.rotation;
            m_Camera.transform.position = m_Light.transform.position;
        
            Shader.SetGlobalMatrix ("_LightSpaceMatrix", m_Camera.transform.worldToLocalMatrix );
            Shader.SetGlobalMatrix ("_LightProjMatrix", m_Camera.projectionMatrix);
        }
    }
}
