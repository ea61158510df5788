/*
 * Hooks the Button on this GameObject so a click asks the StageManager instance to quit the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitButton : MonoBehaviour
{
    [SerializeField]
    Button m_Btn;
    public void Start()
    {
        // Overwrites any button assigned in the Inspector.
        m_Btn = GetComponent<Button>();
        m_Btn.onClick.AddListener(() => OnClick());
    }

    public void OnClick()
    {
        StageManager.instance.QuitGame();
    }
}
