/*
 * Hide deactivates the linked Obj, which can be an object other than this one.
 */
using UnityEngine;

public class GlassFloorAnimation : MonoBehaviour
{
    [SerializeField]
    private GameObject Obj;
    [SerializeField]
    private Animator Anim;

    public void Hide()
    {
        Obj.SetActive(false);
    }
}
