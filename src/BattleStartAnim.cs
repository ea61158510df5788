/*
 * Receives animation events: when the battle intro ends, it starts the battle through GameManager
 * and hides its own object.
 */
using UnityEngine;


public class BattleStartAnim : MonoBehaviour
{

    public void AnimStart()
    {

    }

    public void AnimOver()
    {
        GameManager.instance.BattleStart();
        gameObject.SetActive(false);
    }
}
