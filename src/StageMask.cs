/*
 * Keeps the screen black while the player's input is off and the player is moved to its teleport
 * point. It then fades the mask out over 0.5 seconds and turns input back on.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class StageMask : MonoBehaviour
{
    [SerializeField]
    Image Mask;


    public void Awake()
    {
        Mask.color = new Color(0, 0, 0, 1);
    }

    IEnumerator Start()
    {
        yield return PlayerControl.instance;

        PlayerControl.instance.inputControl.Disable();

        PlayerControl.instance.SetPoint();//先找到起點設置位置

        yield return PlayerControl.instance.IsSetPoint;//防止位置設置中，所以讓程式停住

        Mask.DOColor(new Color(0, 0, 0, 0), 0.5f).OnComplete(() => { PlayerControl.instance.inputControl.Enable(); });
    }

}
