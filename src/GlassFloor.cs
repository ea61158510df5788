/*
 * Toggles the Animator's IsDead flag: Kill sets it, and Show clears it after reactivating the
 * object.
 */
using DG.Tweening;
using UnityEngine;

public class GlassFloor : MonoBehaviour
{
    [SerializeField]
    private Animator Anim;
    public void Kill()
    {
        Anim.SetBool("IsDead", true);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Anim.SetBool("IsDead", false);
    }
}
