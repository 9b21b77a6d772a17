/*
 * Keeps a sprite turned the same way as the main camera by copying its rotation. This happens once
 * at Start and again whenever the camera's CameraBehaviour, if it has one, reports a transform
 * change.
 */
using UnityEngine;

namespace VisualUtils
{

    public class SpriteRotate : MonoBehaviour
    {
        private Transform _target;

        private void Start()
        {
            _target = Camera.main.transform;
            Camera.main.GetComponent<CameraBehaviour>()?.AddListenerTransformCamera(RotateToCamera);
            RotateToCamera();
        }

        private void OnDestroy()
        {
            // The camera keeps its listeners, so this one goes with the sprite.
            var camera = Camera.main;
            if (camera != null)
                camera.GetComponent<CameraBehaviour>()?.RemoveListenerTransformCamera(RotateToCamera);
        }

        private void RotateToCamera()
        {
            transform.localRotation = _target.rotation;
        }
    }


}
