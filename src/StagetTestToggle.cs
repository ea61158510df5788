/*
 * Saves a stage type in PlayerPrefs and, at startup, replays a button click when the saved type
 * equals this component's StageType.
 */
using UnityEngine;
using UnityEngine.UI;

public class StagetTestToggle : MonoBehaviour
{
    [SerializeField]
    int StageType;
    [SerializeField]
    Button Btn;
    // Start is called before the first frame update
    void Start()
    {
        // GetInt returns 0 when the key is unset, so a StageType of 0 matches on first run.
        int Temp = PlayerPrefs.GetInt("CurTestStage");
        print("Temp:"+Temp);
        Btn = GetComponent<Button>();

        if (Temp == StageType)
        {
            Btn.onClick.Invoke();
        }
    }

    public void OnClick()
    {
        PlayerPrefs.SetInt("CurTestStage", StageType);
    }
}
