/*
 * Shows a dialog by putting the given string into the info text and activating the object.
 */
using UnityEngine;
using Naninovel; //載入Naninovel相關功能
using Naninovel.UI;
using UnityEngine.UI;
using DG.Tweening;

public class TalkDialog : MonoBehaviour
{
    [SerializeField] Text Info_txt;
    [SerializeField] NPC_Character Target;

    public void Update()
    {
    }

    public void ShowDialog(string Info_str)
    {
        Info_txt.text = Info_str;
        this.gameObject.SetActive(true);
    }
}
