/*
 * Points this object's forward axis at the main camera when enabled and, unless OnlyOnEnable is
 * set, every Update; it does nothing without a main camera.
 */
using UnityEngine;

namespace ElvaRen.Framework
{
    public class FaceCamera : MonoBehaviour
    {
        public bool OnlyOnEnable = false;
        public bool UseCameraUp = false;

        void OnEnable()
        {
            OrientToCamera();
        }

        void Update()
        {
            if (!OnlyOnEnable)
            {
                OrientToCamera();
            }
        }

        private void OrientToCamera()
        {
            if (Camera.main == null)
            {
                return;
            }
            // Passing the camera's up vector keeps this object's roll matching the camera's; the
            // other overload uses world up.
            if (UseCameraUp)
            {
                transform.LookAt(Camera.main.transform, Camera.main.transform.up);
            } else
            {
                transform.LookAt(Camera.main.transform);
            }
        }
    }
}
