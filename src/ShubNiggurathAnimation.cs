/*
 * Animation event target that ends the boss's current action by clearing isActioning.
 */
using UnityEngine;

public class ShubNiggurathAnimation : MonoBehaviour
{
    [SerializeField]private ShubNiggurath shubNiggurath;
    public void ActionOver()
    {
        shubNiggurath.isActioning = false;
    }
}
