/*
 * Relays clone animation events: the dash and thrust calls, the hit-area toggles, and ActionOver,
 * which clears isActioning so the clone's attack can return to Idle.
 */
using UnityEngine;

public class IthaquaCloneAnimation : MonoBehaviour
{
    [SerializeField] IthaquaClone ithaqua;
    [SerializeField] GameObject AttackArea;

    public void Rush()
    {
        ithaqua.Rush();
    }

    public void Thrust()
    {
        ithaqua.Thrust();
    }

    public void ShowAttackArea()
    {
        Debug.print("顯示AttackArea");
        AttackArea.SetActive(true);
    }

    public void HideAttackArea()
    {
        AttackArea.SetActive(false);
    }

    public void ActionOver()
    {
        ithaqua.isActioning = false;
    }
}
