using UnityEngine;

/// <summary>
/// A dragon head of Cthugha's; shown, it breathes fire through its BreathingFire, and hides when
/// the breath is over.
/// </summary>
public class DargonHead : MonoBehaviour
{
    [SerializeField] private BreathingFire breathingFire;

    public void Show()
    {
        gameObject.SetActive(true);
        breathingFire.Fire();
    }

    public void breathingOver()
    {
        gameObject.SetActive(false);
    }
}
