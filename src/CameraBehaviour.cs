/*
 * Moves the camera between parent transforms and tells listeners when its transform changes.
 * SetCameraParent snaps it to the parent's origin and fires the event once. MoveCameraToTarget
 * reparents it and tweens its local position and rotation to zero with DOTween. When run as a
 * coroutine, it fires the event every frame until the time is used up.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.Events;

public class CameraBehaviour : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _curveIn;
    [SerializeField]
    private AnimationCurve _curveOut;

    private UnityEvent _transformCameraEvent = new UnityEvent();

    public void SetCameraParent(Transform parent)
    {
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        _transformCameraEvent?.Invoke();
    }

    public void AddListenerTransformCamera(UnityAction transforCameraAction)
    {
        _transformCameraEvent.AddListener(transforCameraAction);
    }

    public void RemoveListenerTransformCamera(UnityAction transforCameraAction)
    {
        _transformCameraEvent.RemoveListener(transforCameraAction);
    }

    public IEnumerator MoveCameraToTarget(Transform parent, bool fade, float time)
    {       
        // SetParent keeps the world position, so the tweens start from where the camera already
        // is.
        transform.SetParent(parent);
        transform.DOLocalMove(Vector3.zero, time);
        var t = transform.DOLocalRotate(Vector3.zero, time, RotateMode.Fast);

        // Only the rotation tween gets the curve; the position tween keeps DOTween's default ease.
        if (fade)
        {
            t.SetEase(_curveIn);
        }
        else
        {
            t.SetEase(_curveOut);
        }

        while (time > 0)
        {
            var deltaTime = Time.deltaTime;
            time -= deltaTime;
            yield return new WaitForSeconds(deltaTime);

            _transformCameraEvent?.Invoke();
        }       
    }
}
