/*
 * Base class for scripted camera sequences. It holds the position and duration lists that
 * subclasses index, plus helpers that tween the Camera or the virtual camera's follow offset. Each
 * helper invokes its callback when its tween completes, so a subclass chains steps by passing the
 * next method. Play must run before the float overload of CameraMoveX, because Play is where the
 * orbital transposer is fetched.
 */
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CameraScript : MonoBehaviour
{
    public Camera Target;
    public List<Transform> Pos_List;
    public List<float> Duration_List;
    public List<UnityAction> Action_List;
    public List<UnityEvent> Event_List;

    [SerializeField] private CinemachineVirtualCamera vCam;

    [SerializeField] private CinemachineOrbitalTransposer rig;

    public virtual void Play()
    {
        rig = vCam.GetCinemachineComponent<CinemachineOrbitalTransposer>();
    }

    public void CameraMove(Transform pos, float duration, UnityAction unityAction)
    {
        // The camera's z is fixed at -10 instead of taking the depth of pos.
        Vector3 FinalPos = new Vector3(pos.transform.position.x, pos.transform.position.y, -10);
        Target.transform.DOMove(FinalPos, duration).OnComplete(() => { unityAction.Invoke(); });
    }
    /// <summary>
    /// The parameter shadows the Target field; this sets only what the virtual camera follows.
    /// </summary>
    public void ChangeFollow(Transform Target)
    {
        vCam.m_Follow = Target;
    }

    public void CameraMoveX(Transform pos, float duration, UnityAction unityAction)
    {
        float FinalPos = pos.transform.position.x;
        Target.transform.DOMoveX(FinalPos, duration).OnComplete(() => { unityAction.Invoke(); });
    }
    public void CameraMoveX(float X, float duration, UnityAction unityAction)
    {
        float value = 0;
        // Here X is the tween duration, and the follow offset slides from 0 to 1 on x. For
        // example, X = 2 moves the offset from (0,0,0) to (1,0,0) over 2 s.
        DOTween.To(() => value, x => value = x, 1, X).OnUpdate(() =>
        {
            rig.m_FollowOffset = new Vector3(value, 0, 0);
        })
        .OnComplete(() => { unityAction.Invoke(); });
    }
    public void CameraMoveY(Transform pos, float duration, UnityAction unityAction)
    {
        float FinalPos = pos.transform.position.y;
        Target.transform.DOMoveY(FinalPos, duration).OnComplete(() => { unityAction.Invoke(); });
    }

    public void CameraZoom(float size, float duration, UnityAction unityAction)
    {
        // Tweens the Camera's orthographic size, which sets how much of the scene is visible.
        Target.DOOrthoSize(size, duration).OnComplete(() => { unityAction.Invoke(); });
    }

}
