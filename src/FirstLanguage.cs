/*
 * Show activates this object; OnClick saves the given locale under the "locale" key, hides this
 * object, then calls PV_Stage.Init.
 */
using UnityEngine;

public class FirstLanguage : MonoBehaviour
{
    [SerializeField] private PVStage PV_Stage;
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void OnClick(string locale)
    {
        PlayerPrefs.SetString("locale",locale);
        this.gameObject.SetActive(false);
        PV_Stage.Init();
    }
}
