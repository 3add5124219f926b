/*
 * Moves a camera between an orthographic and a perspective view by blending projection matrices
 * and, separately, the camera's position and rotation. Update rebuilds the projection only when
 * m_PerspectiveBlend has changed since the last pass, or on every pass in edit mode. It moves the
 * transform only when its own blend has changed, and m_LockBlends makes the transform follow the
 * perspective blend. A UI camera copies the resulting projection, and m_CamToStopRendering draws
 * nothing while the blend is zero. Cinematic mode skips Update entirely.
 */
namespace RALRENOR.Framework
{
    using UnityEngine;

    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class COrthoCameraSize : MonoBehaviour
    {
        const float	ASPECT_4x3	= 1.33333333f;
        const float ASPECT_16x9	= 1.77777777f;

        public float  m_Size_4x3;
        public float  m_Size_16x9;

        [Range(0f,1f)]
        public float  m_PerspectiveBlend;
        [HideInInspector]
        public bool	  m_LinearBlend;

        public float  m_NearClip;
        public float  m_FarClip;
        [Range(1f,179f)]
        public float  m_FieldOfView;
        public bool	  m_LockBlends;

        // CAMERA TRANSFORM
        [HeaderAttribute("Transform")]
        [SpaceAttribute(10)]
        public Vector3	m_OrthoPosition;
        public Vector3	m_OrthoRotation;
        [Range(0f,1f)]
        public float	m_TransformBlend;
        
        public Vector3	m_PerspectivePosition;
        public Vector3	m_PerspectiveRotation;

        [SpaceAttribute(10)]
        public Camera	m_UICamera;

        /// <summary>
        /// Only switching out of cinematic mode does work: the camera's current position, angles
        /// and field of view become the perspective end, so blending resumes from where the
        /// cinematic left the camera.
        /// </summary>
        public bool m_CinematicMode
        {
            get { return _cinematic; }
            set 
            {
                if (_cinematic == value)
                    return;

                _cinematic = value;
                if (!_cinematic)
                {
                    if (_camera == null)
                    {
                        _camera = GetComponent<Camera>();
                    }
                    SetPerspective(_camera.transform.position, _camera.transform.eulerAngles, _camera.fieldOfView);
                }
            }
        }

        public void ResetOut ()
        {
            // This uses _camera, which is set by Update or by leaving cinematic mode, so it must
            // come after one of them.
            _camera.isOrthoGraphic = true;
            m_PerspectiveBlend = 0f;
            Update();
        }

        public void SetPerspective (Vector3 pos, Vector3 rot, float fov)
        {
            m_PerspectivePosition = pos;
            m_PerspectiveRotation = rot;
            m_FieldOfView = fov;

            // Setting the cached blends to -1 makes the next Update see a change and rebuild both
            // the projection and the transform.
            _oldPerspBlend = -1f;
            _oldXformBlend = -1f;
        }

        void Update()
        {
            if (_cinematic)
                return;
            if (_camera == null)
            {
                _camera = this.GetComponent<Camera>();
                _oldPerspBlend = _oldXformBlend = -1f;
            }
            
            // Outside play mode both blocks run every frame, so inspector edits show at once.
            bool perspUpdated = _oldPerspBlend != m_PerspectiveBlend || !Application.isPlaying;
            bool xformUpdated = _oldXformBlend != m_TransformBlend || !Application.isPlaying;

            if (perspUpdated || (m_LockBlends && xformUpdated == true))
            {
                _orthoSize		= GetOrthoSize();
                _ortho4x4		= Matrix4x4.Ortho(-_orthoSize * _camera.aspect, _orthoSize * _camera.aspect, -_orthoSize, _orthoSize, m_NearClip, m_FarClip);
                _perspective4x4	= Matrix4x4.Perspective(m_FieldOfView, _camera.aspect, m_NearClip, m_FarClip);

                // The blend passes through CEase.Cubic.In, then each of the 16 matrix entries is
                // mixed on its own.
                _camera.projectionMatrix = MatrixLerp(_ortho4x4, _perspective4x4, CEase.Cubic.In(m_PerspectiveBlend));
                _camera.orthographic = true;
                _oldPerspBlend = m_PerspectiveBlend;
            }

            if (xformUpdated || (m_LockBlends && perspUpdated == true))
            {
                float xformBlend = !m_LockBlends ? m_TransformBlend : m_PerspectiveBlend;
                if (!m_LinearBlend)
                {
                    xformBlend = CEase.Cubic.InOut(xformBlend);
                }
                else
                {
                    xformBlend = CEase.Cubic.Out(xformBlend);
                }

                transform.position	= Vector3.Lerp(m_OrthoPosition, m_PerspectivePosition, xformBlend);
                transform.rotation	= Quaternion.Lerp(Quaternion.Euler(m_OrthoRotation), Quaternion.Euler(m_PerspectiveRotation), xformBlend);
                // This stores the eased value, while xformUpdated compares it with the raw
                // m_TransformBlend. The two match only where the curve returns its input, for
                // example at 0 and 1.
                _oldXformBlend = xformBlend;
            }

            if (m_UICamera != null)
            {
                m_UICamera.projectionMatrix = _camera.projectionMatrix;
                m_UICamera.orthographic = true;
                m_UICamera.transform.position = m_OrthoPosition;
            }

            RTTUpdate();
        }

        float GetOrthoSize()
        {
            float aspect	= _camera.aspect;
            // Linear in aspect: 4:3 gives ratio 0 and m_Size_4x3, 16:9 gives 1 and m_Size_16x9,
            // and 16:10 (1.6) gives 0.6. Aspects outside that range extrapolate.
            float ratio		= (aspect - ASPECT_4x3) / (ASPECT_16x9 - ASPECT_4x3);
            return m_Size_4x3 * (1f - ratio) + m_Size_16x9 * ratio;
        }

        Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float t)
        {
            Matrix4x4 result = new Matrix4x4();
            for (int i = 0; i < 16; ++i)
            {
                result[i] = Mathf.Lerp(from[i], to[i], t);
            }
            return result;
        }

        void RTTUpdate()
        {
            if (Application.isPlaying)
            {
                if (m_CamToStopRendering)
                {
                    m_CamToStopRendering.projectionMatrix = _camera.projectionMatrix;
                    m_CamToStopRendering.orthographic = _camera.orthographic;

                    // The mask is saved only while it is nonzero, so the zero written below never
                    // replaces it.
                    if (m_CamToStopRendering.cullingMask != 0)
                    {
                        preservedFlags = m_CamToStopRendering.cullingMask;
                    }
            
                    // Any perspective blend restores the saved mask and clears only depth. At zero
                    // this camera clears nothing and culls everything.
                    if (m_PerspectiveBlend > 0f)
                    {
                        m_CamToStopRendering.clearFlags = CameraClearFlags.Depth;
                        m_CamToStopRendering.cullingMask = preservedFlags;
                    }
                    else
                    {
                        m_CamToStopRendering.clearFlags = CameraClearFlags.Nothing;
                        m_CamToStopRendering.cullingMask = 0;
                    }
                }
            }
        }

        bool _cinematic = false;

        Camera 	_camera;
        Matrix4x4 _ortho4x4;
        Matrix4x4 _perspective4x4;
        float 	_orthoSize;
        float	_oldPerspBlend;
        float	_oldXformBlend;
        int preservedFlags = 0;

        public Camera m_CamToStopRendering;

        void LateUpdate() 
        {
        }
    }

}
