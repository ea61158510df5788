/*
 * Hooks the Button on this GameObject so a click asks the StageManager instance to change to the
 * stage named by Target.
 */
using UnityEngine;
using UnityEngine.UI;

public class StagetTestButton : MonoBehaviour
{
    [SerializeField]
    Button m_Btn;
    [SerializeField]
    string Target;
    public void Start()
    {
        m_Btn = GetComponent<Button>();
        m_Btn.onClick.AddListener(() => OnClick());
    }

    public void OnClick()
    {
        StageManager.instance.ChangeStage(Target);
    }
}
