/*
 * A two-object visual toggle that flips its state on click and passes the inverse of the new state
 * to OptionsUI.SetFullscreen, so switching it on calls SetFullscreen(false).
 */
using UnityEngine;
using Naninovel.UI;

public class CustomToggle : MonoBehaviour
{
    [SerializeField]
    private GameObject On_Obj;


    [SerializeField]
    private GameObject Off_Obj;


    [SerializeField]
    private bool IsOn;


    [SerializeField]
    private OptionsUI optionsUI ;

    public void Init(bool isOn)
    {
        IsOn = isOn;
        On_Obj.SetActive(IsOn);
        Off_Obj.SetActive(!IsOn);
    }

    public void OnClick()
    {
        IsOn = !IsOn;



        On_Obj.SetActive(IsOn);
        Off_Obj.SetActive(!IsOn);

        optionsUI.SetFullscreen(!IsOn);
    }
}
